/*
 * Drives the whole client through its forms with the helpers from Program, covering the base list,
 * opening by /id, errors and retry, update and authorisation. Every test calls Reset first; Base
 * writes a named base with the given XML into app.xml and returns its folder, and Run takes
 * optional arguments and a series of form steps.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Alnotor.CompactForms;
using Alnotor.Warehouse;
using Alnotor.Warehouse.Compact;
using Xunit;
using static WHClient.Tests.Program;

namespace WHClient.Tests
{
	/// <summary>
	/// Finding, choosing and opening a base.
	/// </summary>
	public class BaseTests
	{
		// u's password is "1".
		private const string TwoUsers = "<user id='u' password='c451ce71928e4d11d6dff6b94218fea5' warehouses='w'/><user id='v' password='' warehouses='w'/><warehouse id='w' name='W'/>";

		[Fact]
		public void NoBaseShowsAnEmptyListAndClosingItExits()
		{
			Reset();
			// Removing the base that Reset leaves means no base remains, so the list is empty.
			Directory.Delete(Path.Combine(Dir, "Apps", "demo"), true);
			Run(On<AppSelectionForm>(form => Assert.Empty(Items(form, "appList"))), Press<AppSelectionForm>("closeButton"));
			Assert.True((bool)FormStack.Session["EndApp"]);
		}

		[Fact]
		public void ChosenBaseOpensAndGoesOnToTheLogin()
		{
			Reset();
			Base("b", TwoUsers);
			Run(On<AppSelectionForm>(form =>
				{
					// The new base is at index 0, so selecting it opens b.
					Assert.Equal(new[] { "b", "Склад" }, Items(form, "appList"));
					((ListBox)Find(form, "appList")).SelectedIndex = 0;
				}),
				Press<AppSelectionForm>("okButton"),
				Press<BarcodeLoginForm>("exitButton"));
			Assert.Equal("b", MainApp.CurrentApp.Id);
		}

		[Fact]
		public void BaseByIdOpensWithoutTheListAndAnUnknownIdShowsIt()
		{
			Reset("applicationId=nothing");
			Base("b", TwoUsers);
			// The spaces and quotes around the id are stripped, and /id wins over the settings'
			// unknown applicationId.
			Run(new[] { "/id", " \"b\" " }, Press<BarcodeLoginForm>("exitButton"));
			Assert.Equal("b", MainApp.CurrentApp.Id);
			// Without /id, the unknown applicationId leads to the list, which is just closed.
			Run(Press<AppSelectionForm>("closeButton"));
		}

		[Fact]
		public void SplashTakesTheBaseLogo()
		{
			Reset();
			string folder = Base("b", TwoUsers);
			new System.Drawing.Bitmap(5, 5).Save(Path.Combine(folder, "wh15.png"));
			Splash splash = new Splash();
			// Reading Handle creates the splash window before the static SetLogo calls.
			IntPtr handle = splash.Handle;
			Splash.SetLogo("225366c9-7149-4f43-9d31-2b205cb808e8", folder);
			Assert.Equal(5, ((PictureBox)Find(splash, "logoBox")).Image.Width);
			// With this id the logo is no longer the base's 5-pixel wh15.png but a 400-pixel
			// image.
			Splash.SetLogo("44005805-2DCA-45A7-9C34-0A07FDB3FE12", folder);
			Assert.Equal(400, ((PictureBox)Find(splash, "logoBox")).Image.Width);
		}

		[Fact]
		public void BaseLangFileLoadsWhenTheBaseOpens()
		{
			Reset();
			// lang.txt maps the source text to its translation, so the login title reads Sign in
			// once b opens.
			File.WriteAllText(Path.Combine(Base("b", TwoUsers), "lang.txt"), "Вход=Sign in");
			Run(new[] { "/id", "b" }, On<BarcodeLoginForm>(form =>
			{
				Assert.Equal("Sign in", Text(form, "titleLabel"));
				Press(form, "exitButton");
			}));
		}

		[Fact]
		public void BrokenBaseShowsWhyAndClosingTriesAgain()
		{
			Reset();
			string app = Path.Combine(Base("b", TwoUsers), "app.xml");
			string good = File.ReadAllText(app);
			// An unclosed root element makes app.xml fail to load.
			File.WriteAllText(app, "<app id='b'>");
			Run(new[] { "/id", "b" },
				On<ShowErrorForm>(form => Assert.StartsWith("Ошибка открытия базы b: ", Text(form, "errorText"))),
				Press<ShowErrorForm>("closeButton"),
				Press<AppSelectionForm>("closeButton"));
			Run(On<AppSelectionForm>(form => ((ListBox)Find(form, "appList")).SelectedIndex = 0),
				Press<AppSelectionForm>("okButton"),
				On<ShowErrorForm>(form => File.WriteAllText(app, good)),
				Press<ShowErrorForm>("closeButton"),
				Press<BarcodeLoginForm>("exitButton"));
			File.Delete(app);
			// With app.xml gone, SelectApp returns false rather than throwing.
			Assert.False(MainApp.SelectApp(new AppInstanceInfo(Path.GetDirectoryName(app))));
		}

		[Fact]
		public void NewerClientVersionStartsTheUpdaterAndCloses()
		{
			Reset("askAboutAutorun=true");
			Base("b", TwoUsers, "clientVersion='99.0' updateUrl='http://localhost/u'");
			// clientVersion 99.0 is above the assembly version, so the updater is launched with
			// updateUrl and no form needs a step.
			Run(new[] { "/id", "b" });
			Assert.Equal("Alnotor.UpdateClient.exe http://localhost/u", Launched());
		}

		[Fact]
		public void BaseDemandingAuthorisationThrowsWithCurrentAppSet()
		{
			Reset();
			AppInstanceInfo info = new AppInstanceInfo(Base("b", TwoUsers, "requireAuth='true' user='u' password='2'"));
			// SelectApp sets CurrentApp before it checks the credentials, so it stays set even
			// though it throws.
			Assert.Throws<UnauthorizedAccessException>(() => MainApp.SelectApp(info));
			Assert.Same(info, MainApp.CurrentApp);
			info.Password = "1";
			Assert.True(MainApp.SelectApp(info));
		}

		[Fact]
		public void RequestedBaseOpensOnChangeOfBase()
		{
			Reset();
			// Base a's onExit operation sets forceSelectAppId to b, so changing base from the main
			// form opens b without the list.
			Base("a", "<user id='u' warehouses='w'/><warehouse id='w' name='W'/><handlers onExit='go'/><operation name='go'><action key='forceSelectAppId' value='b'/></operation>");
			Base("b", TwoUsers);
			Run(new[] { "/id", "a" }, Press<MainForm>("changeAppButton"), Press<BarcodeLoginForm>("exitButton"));
			Assert.Equal("b", MainApp.CurrentApp.Id);
		}
	}
}
