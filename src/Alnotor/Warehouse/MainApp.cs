using System;
using System.IO;
using System.Net;
using System.Xml;
using Alnotor.Compact.Infrastucture;
using Alnotor.CompactForms;
using Alnotor.Infrastructure;

namespace Alnotor.Warehouse
{
	/// <summary>
	/// The program's state: its settings, the open base, the user and the warehouse.
	/// </summary>
	public static class MainApp
	{
		/// <summary>
		/// The base id given with /id.
		/// </summary>
		public static string ArgumentsAppInstanceId;

		/// <summary>
		/// The user id given with /user.
		/// </summary>
		public static string ArgumentsAutoLoginUserId;

		/// <summary>
		/// The settings, or null when they could not be read.
		/// </summary>
		public static SettingsDocument Configuration;

		/// <summary>
		/// Why the last StartupInitialize or SelectApp failed; ShowErrorForm shows it.
		/// </summary>
		public static string LastError;

		public static event EventHandler OnCloseRequested;

		public static DataStorageService DataStorageService;

		public static AppInstanceInfo CurrentApp;

		public static User CurrentUser;

		public static WarehouseInfo CurrentWarehouse;

		public static WarehouseInfo CurrentWarehouseWithNull
		{
			get { return CurrentWarehouse; }
		}

		public static WarehouseInfo CurrentGroup
		{
			get { return CurrentWarehouse; }
		}

		public static IDisposable Debugger;

		/// <summary>
		/// Reads settings.xml and sets the window options from it. False, with LastError, when it
		/// cannot be read.
		/// </summary>
		public static bool StartupInitialize()
		{
			Configuration = null;
			try
			{
				Configuration = new SettingsDocument(Path.Combine(PathConfiguration.MainPath, "settings.xml"));
			}
			catch (Exception e)
			{
				LastError = LR.Get("Ошибка чтения файла настроек") + ": " + e.Message;
				Log.Write(LastError);
				return false;
			}
			OSVersion osVersion;
			FormOptions.OSVersion = Enum.TryParse(Configuration.AppSettings["osVersion"], true, out osVersion) ? osVersion : OSVersion.WM;
			FormOptions.Kiosk = Configuration.AppSettings.GetBoolean("kiosk");
			FormOptions.NoStartBtn = Configuration.AppSettings.GetBoolean("noStartBtn");
			FormControl.NoMenuMode = Configuration.AppSettings.GetBoolean("noMenuMode");
			return true;
		}

		/// <summary>
		/// Reads the base's app.xml again, keeping the credentials that the base is opened with.
		/// </summary>
		public static AppInstanceInfo RefreshAppInfo(AppInstanceInfo info, bool force)
		{
			AppInstanceInfo fresh = new AppInstanceInfo(info.GetDocumentsPath());
			fresh.UserName = info.UserName;
			fresh.Password = info.Password;
			return fresh;
		}

		/// <summary>
		/// Opens the base: reads its app.xml and loads its environment. False, with LastError, when
		/// app.xml is missing or bad; false, with Session["NeedUpdateApp"], when the base needs a
		/// newer program. Throws UnauthorizedAccessException when the base requires authorisation
		/// and its credentials match no user.
		/// </summary>
		public static bool SelectApp(AppInstanceInfo info)
		{
			CurrentApp = info;
			XmlElement app;
			try
			{
				XmlDocument document = new XmlDocument();
				document.Load(Path.Combine(info.GetDocumentsPath(), "app.xml"));
				app = document.DocumentElement;
				Environment.Load(app);
			}
			catch (Exception e)
			{
				LastError = LR.Get("Ошибка открытия базы") + " " + info.Name + ": " + e.Message;
				Log.Write(LastError);
				return false;
			}
			DataStorageService = new DefaultDataStorageService(app.GetAttribute("updateUrl"), new NetworkCredential(info.UserName, info.Password));
			Version clientVersion;
			if (Version.TryParse(app.GetAttribute("clientVersion"), out clientVersion) && clientVersion > typeof(MainApp).Assembly.GetName().Version)
			{
				FormStack.Session["NeedUpdateApp"] = true;
				return false;
			}
			if (app.GetAttribute("requireAuth") == "true")
			{
				User user = Environment.Users.FindById(info.UserName);
				if (user == null || !user.CheckPassword(info.Password))
				{
					throw new UnauthorizedAccessException(LR.Get("Требуется авторизация в базе"));
				}
			}
			return true;
		}

		/// <summary>
		/// Starts the login on the base form.
		/// </summary>
		public static void ProcessLogin()
		{
			((IBaseForm)FormStack.OwnerForm).ProcessLogin();
		}

		/// <summary>
		/// Stops the operation that still runs when the program closes.
		/// </summary>
		public static void DisposeAll()
		{
			ActionsApplication app = ActionsApplication.Current;
			if (app != null && app.Working)
			{
				app.Stop(new ActionEventArgs("", ApplicationState.Aborted));
			}
		}
	}
}
