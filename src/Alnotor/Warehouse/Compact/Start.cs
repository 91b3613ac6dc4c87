/*
 * Starts the program as a single instance guarded by a named mutex. It initializes localization,
 * checks the runtime version, copies command-line switches into MainApp static properties and runs
 * BaseForm as the main message loop. When that loop ends, normally or by exception, the shell UI
 * is restored, configuration is saved and device and connection resources are disposed. Unhandled
 * exceptions are logged. A terminating one releases LMA, while a non-terminating one stops a
 * working ActionsApplication on a separate thread.
 */
using System;

namespace Alnotor.Warehouse.Compact
{
	public class Start
	{
		private const string MUTEX_MOBILESMARTS = "2195ACBD-E4F2-4EC0-8E0C-F8ACADB9B9D9";

		public static String[] Arguments;

		public static void Main(string[] args)
		{
			bool createdNew = false;
			bool disableMutex = false;

			Alnotor.Threading.MutexEx singleMutex = null;
			if (!disableMutex)
			{
				// A second launch finds the mutex already created and returns at once.
				singleMutex = new Alnotor.Threading.MutexEx(false, "MobileSMARTS", ref createdNew);
				if (!createdNew)
				{
					return;
				}
			}

			// The finally closes the mutex even if Main2 throws, so a later launch can start.
			try
			{
				Main2(args);
			}
			finally
			{
				if (singleMutex != null)
				{
					singleMutex.Close();
				}
			}
		}

		private static void Main2(string[] args)
		{
			string currentDirectory = Alnotor.Common.Helper.GetCurrentDirectory();
			// Initialized first because every later message, including the version error, goes
			// through LR.Get.
			Alnotor.LR.Initialize(System.IO.Path.Combine(currentDirectory, "lang.txt"));

			Arguments = args;

			System.Version ver = System.Environment.Version;

			if (ver.Major < 2)
			{
				System.Windows.Forms.MessageBox.Show(Alnotor.LR.Get("Не установлен .NET Compact Framework 2.0 SP2."));
				return;
			}

			// Switches are matched case-insensitively; "/id" or "/user" as the last argument is
			// ignored. For example, /id "'abc'" yields abc after trimming spaces and both quote
			// kinds.
			for (int i = 0; i < args.Length; i++)
			{
				if (string.IsNullOrEmpty(args[i])) { continue; }

				switch (args[i].ToLower())
				{
					case "embedded":
					case "/embedded":
						break;
					case "/id":
						if (i == args.Length - 1)
						{
							break;
						}
						MainApp.ArgumentsAppInstanceId = args[i + 1].Trim(new[] { ' ', '"', '\'' });
						break;
					// "/user" takes the next argument as the id of the user to log in, as "/id" does.
					case "/user":
						if (i == args.Length - 1)
						{
							break;
						}
						MainApp.ArgumentsAutoLoginUserId = args[i + 1].Trim(new[] { ' ', '"', '\'' });
						break;
				}
			}

			try
			{
				System.AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
				System.Windows.Forms.Form f = new BaseForm();
				System.Windows.Forms.Application.Run(f);
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				try
				{
					// In kiosk mode, the taskbar and full-screen state and the call-button block
					// are undone before the general shell restore below.
					if (Alnotor.CompactForms.FormOptions.Kiosk)
					{
						if (Alnotor.CompactForms.FormOptions.OSVersion == Alnotor.CompactForms.OSVersion.WM)
						{
							Alnotor.CompactForms.FullScreen.SetHHTaskBarState(true);
						}
						else
						{
							Alnotor.CompactForms.FullScreen.StopFullScreen(null);
						}
						CommonDevice.BlockCallButton(false);
					}
					Alnotor.CompactForms.BarControl.ShowStartButton();
					Alnotor.CompactForms.BarControl.ShowSIP();
					Alnotor.CompactForms.BarControl.ShowTaskBar();
					Alnotor.NativeMethods.SHFullScreen(System.IntPtr.Zero, Alnotor.CompactForms.FullScreen.SHFS_SHOWSTARTICON);
					System.IntPtr tray = Alnotor.NativeMethods.FindWindow("HHTaskBar", null);
					if (tray != System.IntPtr.Zero)
					{
						Alnotor.NativeMethods.EnableWindow(tray, true);
					}
					// The key is disposed even if SetValue throws; any failure in this whole
					// restore block is swallowed so saving and disposal still run.
					Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Shell\BubbleTiles", true);
					try
					{
						if (regKey != null)
						{
							regKey.SetValue("HardwareStartKeyEnabled", 1);
						}
					}
					finally
					{
						if (regKey != null)
						{
							regKey.Dispose();
						}
					}
				}
				catch
				{ }
				if (MainApp.Configuration != null)
				{
					MainApp.Configuration.SaveDocument();
				}
				DisposeAll();
			}
		}

		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Alnotor.Log.Write(String.Format(Alnotor.LR.Get("Необработанная ошибка ({0})"), e.ExceptionObject.GetType().FullName), e.ExceptionObject as Exception);
			if (e.IsTerminating)
			{
				Alnotor.Log.Write(Alnotor.LR.Get("Приложение остановлено."));
				LMA.Release();
			}
			else
			{
				var app = ActionsApplication.Current;
				if (app != null && app.Working)
				{
					// Stopping on a new thread lets the handler return without waiting for the
					// application to stop.
					var t = new System.Threading.Thread(() => app.Stop(new ActionEventArgs("", ApplicationState.Error)));
					t.Start();
				}
			}
		}

		/// <summary>
		/// Each disposal has its own try, so a failure in the first does not skip the second.
		/// </summary>
		static void DisposeAll()
		{
			try
			{
				CommonDevice.DisposeAll();
			}	
			catch
			{
			}
			try
			{
				ConnectionManager.Dispose();
			}
			catch
			{
			}
		}
	}
}
