/*
 * Checks the warehouse choice, the document type list, the info screens and the main form's
 * buttons, mostly on the demo base reset for each test. A test runs the program, inspects each
 * form as it shows through Items, Text and Find, and presses a button to move on. The info screen
 * test also sets a registry value and asserts how the program changes it.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alnotor.Warehouse;
using Alnotor.Warehouse.Compact;
using Microsoft.Win32;
using Xunit;
using static WHClient.Tests.Program;

namespace WHClient.Tests
{
	/// <summary>
	/// Warehouses, document types, info screens and the main form, on the demo base.
	/// </summary>
	public class MainFormTests
	{
		[Fact]
		public void UserWithoutWarehouseIsToldAndTheProgramCloses()
		{
			Reset();
			// The user's warehouses attribute names no warehouse that exists in the base, so no
			// warehouse is available.
			Base("b", "<user id='u' warehouses='none'/><warehouse id='w' name='W'/>");
			Run(new[] { "/id", "b" }, On<Form>(form =>
			{
				// The message is a plain form whose only label holds the text, and pressing its OK
				// button must end the program.
				Assert.Equal("Для данного пользователя недоступен ни один склад.", form.Controls.OfType<System.Windows.Forms.Label>().Single().Text);
				Press(form, "OK");
			}));
		}

		[Fact]
		public void ChosenWarehouseOpensTheMainFormAndChangeUserBringsTheLoginBack()
		{
			Reset("applicationId=demo");
			Run(Press<BarcodeLoginForm>("okButton", "userBox=petrov", "passwordBox=123"),
				On<WarehouseSelectionForm>(form =>
				{
					// The list keeps the demo base's order, so index 1 below selects the second
					// warehouse.
					Assert.Equal(new[] { "Основной склад", "Второй склад" }, Items(form, "warehouseList"));
					((ListBox)Find(form, "warehouseList")).SelectedIndex = 1;
					// OK with index 1 selected must open MainForm for the second warehouse, which
					// the labels then show.
					Press(form, "okButton");
				}),
				On<MainForm>(form =>
				{
					Assert.Equal("Пользователь: petrov", Text(form, "userLabel"));
					Assert.Equal("Склад: Второй склад", Text(form, "warehouseLabel"));
					// Changing the user returns to the login form, whose exit ends the run.
					Press(form, "changeUserButton");
				}),
				Press<BarcodeLoginForm>("exitButton"));
		}

		[Fact]
		public void MainFormListsTheDocumentTypesWithoutDemoOnesWhenHidden()
		{
			// The setting hides the demo document type. The second run, without the setting, shows
			// it last in the list.
			Reset("applicationId=demo", "hideDemoDocumentTypes=true");
			Run(new[] { "/user", "ivanov" }, On<MainForm>(form =>
			{
				Assert.Equal(new[] { "Приход", "Расход" }, Items(form, "documentTypeList"));
				Press(form, "exitButton");
			}));
			Reset("applicationId=demo");
			Run(new[] { "/user", "ivanov" }, On<MainForm>(form =>
			{
				Assert.Equal(new[] { "Приход", "Расход", "Приход (демо)" }, Items(form, "documentTypeList"));
				Press(form, "exitButton");
			}));
		}

		[Fact]
		public void ChangeBaseBringsTheListBack()
		{
			Reset("applicationId=demo");
			// Changing the base returns to the base list, and closing it ends the program.
			Run(new[] { "/user", "ivanov" }, Press<MainForm>("changeAppButton"), Press<AppSelectionForm>("closeButton"));
		}

		[Fact]
		public void InfoScreensShowInOrderUntilNotShownAnyMore()
		{
			Reset("applicationId=demo");
			Directory.CreateDirectory(Path.Combine(Dir, "Help"));
			// The two screens are 1 and 2 pixels wide, so the width of the image shown tells which
			// file is on screen.
			for (int i = 1; i <= 2; i++)
				new Bitmap(i, 1).Save(Path.Combine(Dir, "Help", "info" + i + ".png"));
			string key = "SOFTWARE\\Apps\\Alnotor MobileSMARTS";
			// The registry value turns the startup info on, and the test expects the program to
			// reset it to 0.
			Registry.LocalMachine.CreateSubKey(key).SetValue("ShowStartupInfo", 1);
			Run(new[] { "/user", "ivanov" },
				On<InfoForm>(form =>
				{
					Assert.Equal(1, ((PictureBox)Find(form, "screenBox")).Image.Width);
					// The hide button is not visible on the first screen; it is pressed only after
					// moving to the second.
					Assert.False(Find(form, "notShowButton").Visible);
					Press(form, "nextButton");
					Assert.Equal(2, ((PictureBox)Find(form, "screenBox")).Image.Width);
					Press(form, "notShowButton");
				}),
				Press<MainForm>("exitButton"));
			Assert.Equal(0, Registry.LocalMachine.OpenSubKey(key).GetValue("ShowStartupInfo"));
			// With the value now 0, no info form may show; if one did, the MainForm step would
			// never be taken and the run would time out.
			Run(new[] { "/user", "ivanov" }, Press<MainForm>("exitButton"));
		}
	}
}
