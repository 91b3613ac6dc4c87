/*
 * Checks the program's start: the single-instance check, the lang.txt translations and the splash
 * logo. It also checks the settings error, the question about autorun on closing and the window
 * modes chosen by settings. Most tests reset the folder and run the program in this process. The
 * single-instance test instead starts WHClient.exe under mono as separate processes while this
 * process holds the named mutex.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alnotor.CompactForms;
using Alnotor.Warehouse.Compact;
using Microsoft.Win32;
using Xunit;
using static WHClient.Tests.Program;

namespace WHClient.Tests
{
	/// <summary>
	/// The start, the settings and the base form.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void SecondStartReturnsAtOnceWhileTheFirstRuns()
		{
			Reset();
			bool createdNew = false;
			// This process takes the program's named mutex first, so a started copy finds it held.
			Alnotor.Threading.MutexEx first = new Alnotor.Threading.MutexEx(false, "MobileSMARTS", ref createdNew);
			Assert.True(createdNew);
			Process second = Process.Start("mono", "WHClient.exe");
			// The copy must exit on its own within 15 s while the mutex is held.
			Assert.True(second.WaitForExit(15000));
			first.Close();
			Process again = Process.Start("mono", "WHClient.exe");
			// Once the mutex is released, a new copy must still be running after 4 s. It is then
			// killed so that it does not outlive the test.
			bool exited = again.WaitForExit(4000);
			if (!exited)
				again.Kill();
			Assert.False(exited);
		}

		[Fact]
		public void LangFileTranslatesTheInterface()
		{
			Reset();
			// Each line of lang.txt maps a source phrase to its translation, split at "=".
			File.WriteAllLines(Path.Combine(Dir, "lang.txt"), new[] { "Выберите базу=Choose a base", "подождите=please wait" });
			Run(On<AppSelectionForm>(form =>
			{
				Assert.Equal("Choose a base", Text(form, "titleLabel"));
				Press(form, "closeButton");
			}));
			// The translation table stays loaded after the run, so it can be read directly.
			Assert.Equal("please wait", Alnotor.LR.Get("подождите"));
		}

		[Fact]
		public void SplashTakesTheLogoOfTheProgramFolderElseTheBuiltInOne()
		{
			Reset();
			// With no logotype.png in the folder, the built-in logo, 400 pixels wide, is used.
			Assert.Equal(400, ((PictureBox)Find(new Splash(), "logoBox")).Image.Width);
			using (Bitmap red = new Bitmap(3, 3))
			{
				// Only pixel (0,0) of the saved logo is red, and the splash's back colour must
				// match it.
				red.SetPixel(0, 0, Color.Red);
				red.Save(Path.Combine(Dir, "logotype.png"));
			}
			Splash splash = new Splash();
			Assert.Equal(Color.Red.ToArgb(), splash.BackColor.ToArgb());
			Assert.Equal(3, ((PictureBox)Find(splash, "logoBox")).Image.Width);
		}

		[Fact]
		public void UnreadableSettingsShowTheErrorAndClosingItExits()
		{
			Reset();
			// An unclosed root element makes settings.xml unreadable, which must show the error
			// form; closing it ends the program.
			File.WriteAllText(Path.Combine(Dir, "settings.xml"), "<settings>");
			Run(On<ShowErrorForm>(form =>
			{
				Assert.StartsWith("Ошибка чтения файла настроек: ", Text(form, "errorText"));
				Press(form, "closeButton");
			}));
		}

		[Fact]
		public void ClosingAsksAboutAutorun()
		{
			// For each answer, expected holds the askAboutAutorun and autorun settings written
			// back afterwards. The entry under Init is removed only after the first answer (i ==
			// 0).
			string[] answers = { "Да", "Нет", "Нет, и больше не спрашивать" };
			string[] expected = { "false false", "true true", "false true" };
			for (int i = 0; i < answers.Length; i++)
			{
				Reset("askAboutAutorun=true", "autorun=true");
				// The autorun entry is recreated before each run so that its removal can be
				// checked per answer.
				Registry.LocalMachine.CreateSubKey("Init").SetValue("Launch94", "WHClient.exe");
				// Press<Form> matches the question form by the button's text, since the button has
				// no known name.
				Run(Press<AppSelectionForm>("closeButton"), Press<Form>(answers[i]));
				Alnotor.Infrastructure.SettingsDocument settings = new Alnotor.Infrastructure.SettingsDocument(Path.Combine(Dir, "settings.xml"));
				Assert.Equal(expected[i], settings.AppSettings["askAboutAutorun"] + " " + settings.AppSettings["autorun"]);
				Assert.Equal(i != 0, Registry.LocalMachine.OpenSubKey("Init").GetValue("Launch94") != null);
			}
		}

		[Fact]
		public void LinkOfTheErrorOpensTheBrowser()
		{
			Reset();
			File.WriteAllText(Path.Combine(Dir, "settings.xml"), "<settings>");
			// The translation turns the error text into one that holds a link, which the form's
			// TextBlock shows as its first link.
			File.WriteAllText(Path.Combine(Dir, "lang.txt"), "Ошибка чтения файла настроек=See https://localhost/help");
			Run(On<ShowErrorForm>(form =>
			{
				TextBlock text = (TextBlock)Find(form, "errorText");
				// OnLinkClicked is protected on LinkLabel, so it is invoked by reflection to act
				// as a click on the first link.
				typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(text, new object[] { new LinkLabelLinkClickedEventArgs(text.Links[0]) });
				Press(form, "closeButton");
			}));
			// Launched waits for the program started for the link to write its command line to
			// launched.log.
			Assert.Equal("IExplore.exe https://localhost/help", Launched());
		}

		[Fact]
		public void SettingsDriveTheWindowModes()
		{
			// The Custom OS version keeps the base form's menu and a normal window; adding kiosk
			// removes the menu and keeps the base form on top.
			Reset("osVersion=Custom");
			Run(On<AppSelectionForm>(form =>
			{
				BaseForm baseForm = (BaseForm)FormStack.OwnerForm;
				Assert.Equal("Меню", baseForm.Menu.MenuItems[0].Text);
				Assert.Equal(FormWindowState.Normal, baseForm.WindowState);
				Press(form, "closeButton");
			}));
			Reset("osVersion=Custom", "kiosk=true");
			Run(On<AppSelectionForm>(form =>
			{
				BaseForm baseForm = (BaseForm)FormStack.OwnerForm;
				Assert.Null(baseForm.Menu);
				Assert.True(baseForm.TopMost);
				Press(form, "closeButton");
			}));
			// The noMenuMode setting alone also removes the menu.
			Reset("noMenuMode=true");
			Run(On<AppSelectionForm>(form =>
			{
				Assert.Null(((BaseForm)FormStack.OwnerForm).Menu);
				Press(form, "closeButton");
			}));
		}

		[Fact]
		public void WaitMessageShowsCentredAndHides()
		{
			Reset();
			Run(On<AppSelectionForm>(form =>
			{
				BaseForm baseForm = (BaseForm)FormStack.OwnerForm;
				// A two-line message is passed so that the label's height can be checked against a
				// single line.
				baseForm.ShowWaitMessage("...one...\r\n...two...");
				Alnotor.CompactForms.Label label = baseForm.Controls.OfType<Alnotor.CompactForms.Label>().Single();
				Assert.True(label.Visible);
				Assert.Equal("...one...\r\n...two...", label.Text);
				// The label must sit vertically centred on the base form.
				Assert.Equal((baseForm.Height - label.Height) / 2, label.Top);
				// The label is taller than one line of its font, so both lines of the message fit.
				Assert.True(label.Height > label.Font.Height);
				baseForm.HideWaitMessage();
				Assert.False(label.Visible);
				Press(form, "closeButton");
			}));
		}
	}
}
