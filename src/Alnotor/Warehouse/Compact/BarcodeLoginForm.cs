using System;
using Alnotor.CompactForms;

namespace Alnotor.Warehouse.Compact
{
	/// <summary>
	/// The login form, with the automatic ways in. In forced mode (IsForceAuth) it asks for the
	/// credentials that the base is opened with.
	/// </summary>
	public class BarcodeLoginForm : LoginForm
	{
		/// <summary>
		/// The base demands authorisation: the form takes the base's credentials.
		/// </summary>
		public static bool IsForceAuth;

		public BarcodeLoginForm()
		{
			if (IsForceAuth)
			{
				titleLabel.Text = LR.Get("Авторизация в базе");
			}
		}

		protected override void Accept(User user, string password)
		{
			if (IsForceAuth)
			{
				MainApp.CurrentApp.UserName = user.Id;
				MainApp.CurrentApp.Password = password;
			}
			base.Accept(user, password);
		}

		protected override void exitButton_Click(object sender, EventArgs e)
		{
			IsForceAuth = false;
			base.exitButton_Click(sender, e);
		}

		/// <summary>
		/// Logs in the user of the settings autoLoginUser and autoLoginPassword, when they fit.
		/// </summary>
		public static bool TryAutologin()
		{
			User user = Environment.Users.FindById(MainApp.Configuration.AppSettings["autoLoginUser"]);
			if (user == null || !user.CheckPassword(MainApp.Configuration.AppSettings["autoLoginPassword"]))
			{
				return false;
			}
			FormStack.Session["currentUser"] = user;
			return true;
		}

		/// <summary>
		/// After a forced authorisation has opened the base again, logs in the same user.
		/// </summary>
		public static bool TryForceAuthSecondLogin()
		{
			if (!IsForceAuth)
			{
				return false;
			}
			IsForceAuth = false;
			User user = Environment.Users.FindById(MainApp.CurrentApp.UserName);
			FormStack.Session["currentUser"] = user;
			return user != null;
		}
	}
}
