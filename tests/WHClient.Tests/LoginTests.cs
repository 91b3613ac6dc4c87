/*
 * Checks the login form and the ways the program logs in without it: the /user argument, the
 * auto-login settings, the base's own credentials and forced authorisation. Most tests reset to
 * the demo base, run the program and assert on MainApp.CurrentUser once it has closed. The others
 * write their own base "b". The Says step reads the form's messageLabel to check how a wrong entry
 * is refused.
 */
using Alnotor.CompactForms;
using Alnotor.Warehouse;
using Alnotor.Warehouse.Compact;
using Xunit;
using static WHClient.Tests.Program;

namespace WHClient.Tests
{
	/// <summary>
	/// The login form and the automatic ways in, on the demo base (ivanov without a password and
	/// one warehouse; petrov, password "123", with two).
	/// </summary>
	public class LoginTests
	{
		/// <summary>
		/// Builds a step that only asserts the message the login form shows and presses nothing, so
		/// the next step acts on that same form.
		/// </summary>
		private static Step Says(string text)
		{
			return On<BarcodeLoginForm>(form => Assert.Equal(text, Text(form, "messageLabel")));
		}

		[Fact]
		public void LoginFormTakesTheRightPairOnly()
		{
			Reset("applicationId=demo");
			// The empty user is refused first, then the wrong password, and then the right pair.
			// Petrov has two warehouses, so the selection form shows, and cancelling it returns to
			// the login form.
			Run(Press<BarcodeLoginForm>("okButton", "userBox=", "passwordBox=123"),
				Says("Введите пользователя."),
				Press<BarcodeLoginForm>("okButton", "userBox=petrov", "passwordBox=12"),
				Says("Неверный пользователь или пароль."),
				Press<BarcodeLoginForm>("okButton", "userBox=petrov", "passwordBox=123"),
				Press<WarehouseSelectionForm>("cancelButton"),
				Press<BarcodeLoginForm>("exitButton"));
			// The user who logged in stays current even though the warehouse choice was cancelled
			// and the login form was exited.
			Assert.True((bool)FormStack.Session["EndApp"]);
			Assert.Equal("petrov", MainApp.CurrentUser.Id);
		}

		[Fact]
		public void UserArgumentLogsInWithoutTheForm()
		{
			Reset("applicationId=demo");
			// The argument alone reaches MainForm for a user with no password and one warehouse.
			Run(new[] { "/user", "ivanov" }, Press<MainForm>("exitButton"));
			Assert.Equal("ivanov", MainApp.CurrentUser.Id);
			// An unknown id in the argument falls back to the login form instead of failing.
			Run(new[] { "/user", "nobody" }, Press<BarcodeLoginForm>("exitButton"));
		}

		[Fact]
		public void OnlyUserWithoutPasswordLogsInWithoutTheForm()
		{
			Reset();
			// The base has a single user, and with this stored password value "/id b" reaches
			// MainForm with no user argument and no form.
			Base("b", "<user id='u' password='d47674ac2c7e54972b55dccb0338e717' warehouses='w'/><warehouse id='w' name='W'/>");
			Run(new[] { "/id", "b" }, Press<MainForm>("exitButton"));
			Assert.Equal("u", MainApp.CurrentUser.Id);
		}

		[Fact]
		public void AutologinSettingsWorkAtTheFirstLoginOnly()
		{
			Reset("applicationId=demo", "autoLoginUser=petrov", "autoLoginPassword=123");
			// The settings log petrov in straight to the warehouse choice. After the cancel, the
			// login form shows and is not filled again, so it must be exited.
			Run(Press<WarehouseSelectionForm>("cancelButton"), Press<BarcodeLoginForm>("exitButton"));
		}

		[Fact]
		public void CombinedModeLogsInWithTheBaseCredentials()
		{
			// The same stored password is written in two encodings, hex and Base64, and each must
			// give the same result.
			foreach (string password in new[] { "20afc63422f93c1d3adf1ba1802f9049", "ICg6SyaAE1zKOlcTFZBUfT==" })
			{
				Reset();
				// This overwrites Reset's settings so that the network section selects the
				// Combined login mode.
				System.IO.File.WriteAllText(System.IO.Path.Combine(Dir, "settings.xml"), "<settings><appSettings/><network><add key='loginMode' value='Combined'/></network></settings>");
				// Both users share the password, so only the base's user='p' attribute decides who
				// is logged in.
				Base("b", "<user id='p' password='" + password + "' warehouses='w'/><user id='q' password='" + password + "' warehouses='w'/><warehouse id='w' name='W'/>", "user='p' password='123'");
				Run(new[] { "/id", "b" }, Press<MainForm>("exitButton"));
				Assert.Equal("p", MainApp.CurrentUser.Id);
			}
		}

		[Fact]
		public void ForcedAuthorisationOpensTheBaseAgainAndCancelExits()
		{
			Reset();
			// The requireAuth attribute makes the program ask for the base's credentials on the
			// login form before the main form shows.
			Base("b", "<user id='p' password='20afc63422f93c1d3adf1ba1802f9049' warehouses='w'/><user id='q' warehouses='w'/><warehouse id='w' name='W'/>", "requireAuth='true'");
			Run(new[] { "/id", "b" },
				On<BarcodeLoginForm>(form => Assert.Equal("Авторизация в базе", Text(form, "titleLabel"))),
				Press<BarcodeLoginForm>("okButton", "userBox=p", "passwordBox=123"),
				Press<MainForm>("exitButton"));
			Assert.Equal("p", MainApp.CurrentUser.Id);
			// The name typed for the authorisation also becomes the user name of the data
			// storage's network credentials.
			Assert.Equal("p", ((System.Net.NetworkCredential)((DefaultDataStorageService)MainApp.DataStorageService).DataStorage.Credentials).UserName);
			Run(new[] { "/id", "b" }, Press<BarcodeLoginForm>("exitButton"));
			// After the second run is exited from the login form, the forced-authorisation flag is
			// left false.
			Assert.False(BarcodeLoginForm.IsForceAuth);
		}

		[Fact]
		public void ProcessLoginShowsTheLoginForm()
		{
			Reset("applicationId=demo");
			// Calling ProcessLogin from inside MainForm must bring the login form back, and
			// exiting it ends the run.
			Run(new[] { "/user", "ivanov" }, On<MainForm>(form => MainApp.ProcessLogin()), Press<BarcodeLoginForm>("exitButton"));
		}
	}
}
