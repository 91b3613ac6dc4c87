/*
 * Runs the program's startup sequence from the form that owns FormStack. The constructor starts a
 * splash screen on its own thread and subscribes to FormStack.Closed. OnLoad adjusts the window
 * mode, then AfterOnLoad initializes the app, finds or asks for an application instance and starts
 * login. After that the flow is event-driven: each step shows a form through FormStack and
 * returns, and FormStack_Closed picks the next step from the type of the form that closed. The
 * path runs through app selection, login, warehouse selection and optional handler operations in
 * ActionForm, ending at MainForm. Steps share state through FormStack.Session keys and the
 * startOn* flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using Alnotor.Warehouse;
using Alnotor.Warehouse.Compact;
using Alnotor.Compact.Infrastucture;
using Alnotor.CompactForms;
using Alnotor.Infrastructure;

using MessageBox = Alnotor.CompactForms.MessageBox;
using Control = System.Windows.Forms.Control;

namespace Alnotor.Warehouse.Compact
{
    /// <summary>
    /// Базовая форма программы.
    /// Содержит в себе всю "внутрянку", что необходима для работы и кросспалтформенности.
    /// Создает главное меню, содержит реализацию SplashScreen.
    /// В первую очередь вся логика запуска программы начинается с этой формы.
    /// </summary>
    public class BaseForm : Form, IBaseForm
    {
        /// <summary>
        /// Disposed in Dispose when not null; InitializeComponent as shown adds nothing to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// True until the first Login call ends. The finally block in Login clears it even on an
        /// early return, so BarcodeLoginForm.TryAutologin is tried on the first login attempt only,
        /// not after a logout.
        /// </summary>
        private bool firstLogin = true;

        public BaseForm()
        {
            // InitializeComponent sets a borderless 640x480 client size; the lines below replace
            // that with the primary screen's working area.
            InitializeComponent();

            //cap всего приложения 
            //заменили на максимизированное окно:
            this.Size = Screen.PrimaryScreen.WorkingArea.Size;
            // Anchored at the top-left corner so the window covers the working area it was sized
            // to.
            this.Location = new Point(0, 0);
            WindowState = FormWindowState.Maximized;

            try
            {
                // Any exception from the native call is swallowed, so a failure here does not stop
                // the form from being built.
                Alnotor.NativeMethods.AllKeys(true);
            }
            catch { }

            //Отображаем Splash.
            Thread SplashThread = new Thread(new ThreadStart(ShowSplashScreen));
            // The splash runs its own message loop on this separate thread (Application.Run in
            // ShowSplashScreen), so it keeps painting while the UI thread does startup work;
            // RemoveSplashScreen later marshals back to that thread.
            SplashThread.Start();

            // Set here in the constructor, before OnLoad and AfterOnLoad make their first
            // FormStack.Show calls.
            FormStack.OwnerForm = this;
            // FormStack_Closed is where the startup flow advances each time a form shown through
            // FormStack closes.
            FormStack.Closed += new EventHandler(FormStack_Closed);
            // An app close request launches the updater when an update was requested; see
            // MainApp_CloseRequest.
            MainApp.OnCloseRequested += new EventHandler(MainApp_CloseRequest);            

            //устанавливает обработчик для ссылок
            TextBlock.OnUrlDirection += new OnDirectionCallback(OnUrlDirection);
        }

        /// <summary>
        /// Opens the link target through Process.Start. A failure to start the process is logged
        /// and not rethrown, so a bad link does not break the text control that raised it.
        /// </summary>
        private void OnUrlDirection(string strDirection, string actionType)
        {
            try
            {
                // Start the child process.
                System.Diagnostics.Process.Start("IExplore.exe", strDirection);                
            }
            catch (Exception ex) 
            {
                Log.Write(ex);            
            }
            
        }

        /// <summary>
        /// Для случая кастомной ОС определяем режим окна и запускаем полный экран, если необходимо
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // The result is kept in a field. AfterOnLoad uses it to choose between normal startup
            // and the error path. OnClosing uses it to decide whether MainApp.DisposeAll is
            // called.
            startupInitialized = MainApp.StartupInitialize();

            // Custom OS: the form becomes borderless with an optional menu. Kiosk mode makes it
            // topmost and maximized, hides the taskbar and blocks the call button. Otherwise the
            // window returns to Normal, undoing the Maximized state set in the constructor.
            if (FormOptions.OSVersion == OSVersion.Custom)
            {
                // если не запретили использовать MainMenu4Custom и MenuItem4Custom
                if (!FormControl.NoMenuMode)
                {
                    // An empty MainMenu is attached here. AfterOnLoad later replaces it through
                    // CreateMainMenu with a menu holding one item.
                    Menu = new MainMenu();
                }

                this.FormBorderStyle = FormBorderStyle.None;

                if (FormOptions.Kiosk)
                {
                    //для киоска регистрируем отдельный обработчик 
                    this.ControlBox = false;
                    this.WindowState = FormWindowState.Maximized;
                    this.TopMost = true;
                    FullScreen.SetHHTaskBarState(false);
                    CommonDevice.BlockCallButton(true);
                }
                else
                {
                    this.WindowState = FormWindowState.Normal;                    
                }

            }
            else //стандарт, запускаем полный экран, полагаясь на запуск без кнопки Пуск
            {
                // Standard OS: always maximized. Kiosk mode adds full-screen mode, which hides the
                // status bar, title bar and start button.
                WindowState = FormWindowState.Maximized;

                if (FormOptions.Kiosk)
                {                                        
                    // Start Fullscreen Mode (no status bar, tab's, title bar, start buton)                    
                    FullScreen.StartFullScreen(this);                    
                }
            }

            // NoStartBtn applies three separate measures: hiding the start icon on this window,
            // turning off the hardware start key in the registry, and disabling the taskbar
            // window. These run on every load, in either OS branch.
            if (FormOptions.NoStartBtn)
            {
                // The start icon is hidden only if this form could be made the foreground window.
                if (Alnotor.NativeMethods.SetForegroundWindow(Handle))
                {
                    Alnotor.NativeMethods.SHFullScreen(Handle, FullScreen.SHFS_HIDESTARTICON);
                }
                // Opened writable. OpenSubKey returns null when the key does not exist, and in
                // that case nothing is written.
                using (Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Shell\\BubbleTiles", true))
                {
                    if (key1 != null)
                    {
                        // убираем кнопку хардварного ввызова меню пуск
                         key1.SetValue("HardwareStartKeyEnabled", 0);
                    }
                }

                // FindWindow returns IntPtr.Zero when no window of that class exists, so the
                // disable call is skipped then.
                IntPtr HHTaskWnd = Alnotor.NativeMethods.FindWindow("HHTaskBar", null);
                if (HHTaskWnd != IntPtr.Zero)
                {
                    // убираем кнопку пуск
                    Alnotor.NativeMethods.EnableWindow(HHTaskWnd, false);
                }   
            }

            // The Load event reaches subscribers before AfterOnLoad starts the startup chain.
            base.OnLoad(e);

            // AfterOnLoad runs inside OnLoad, so any modal dialog it reaches, such as the info
            // screens through Login and StartMainForm, blocks OnLoad until that dialog closes.
            AfterOnLoad();
        }

        /// <summary>
        /// При закрытии главного окна все отображаем все скрытые окна бара и клавиатуры, и возвращаем автозапуск
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            // RemoveSplashScreen does nothing if the splash was already removed during startup.
            RemoveSplashScreen();
            // Hides the soft input panel if it is still shown, before the autorun question below.
            if (BarControl.SIPShow)
            {
                BarControl.SipShowOff();
            }
            base.OnClosed(e);

            // The autorun question is skipped when no configuration was loaded. It is also skipped
            // when the close comes from NeedUpdate, which exits while NeedUpdateApp is set.
            if (MainApp.Configuration != null && FormStack.Session["NeedUpdateApp"] == null)
            {
                // The question appears only when askAboutAutorun is true; a missing setting counts
                // as false.
                if (MainApp.Configuration.AppSettings.GetBoolean("askAboutAutorun", false))
                {
                    // The three captions map to Yes, No and Cancel in order, and the second button
                    // (No) is the default.
                    DialogResult res = MessageBox.Show(
                        LR.Get("Отключить автозапуск приложения?"),
                        "",
                        MessageBoxButtons.YesNoCancel, 
                        new string[] { "Да", "Нет", "Нет, и больше не спрашивать" }, 
                        MessageBoxDefaultButton.Button2);
                    // Yes stops asking, turns autorun off, deletes the startup shortcuts and
                    // removes the Init launch value. Cancel (the third caption) stops asking but
                    // keeps autorun true. No changes nothing, so the question comes back on the
                    // next close.
                    switch (res)
                    {
                        case DialogResult.Yes:
                            MainApp.Configuration.AppSettings["askAboutAutorun"] = "false";
                            MainApp.Configuration.AppSettings["autorun"] = "false";

                            // Two spellings of the startup shortcut name are checked, and each
                            // file is deleted only if it exists.
                            if (System.IO.File.Exists(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup), "MobileSMARTS.lnk")))
                                System.IO.File.Delete(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup), "MobileSMARTS.lnk"));

                            if (System.IO.File.Exists(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup), "Mobile SMARTS.lnk")))
                                System.IO.File.Delete(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup), "Mobile SMARTS.lnk"));

                            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Init", true))
                            {
                                // With throwOnMissingValue set to false, DeleteValue does nothing
                                // if the value is already gone.
                                key.DeleteValue("Launch94", false);
                            }

                            break;
                        case DialogResult.Cancel:
                            MainApp.Configuration.AppSettings["askAboutAutorun"] = "false";
                            MainApp.Configuration.AppSettings["autorun"] = "true";
                            break;
                    }
                }
            }
        }


        private void AfterOnLoad()
        {            
            Thread.Sleep(100);

            // Startup failed. If the session's startupExit flag is set, the form closes quietly.
            // Otherwise ShowErrorForm is shown, and when it closes FormStack_Closed sees
            // startupInitialized false and exits.
            if (!startupInitialized)
            {
                if (Convert.ToBoolean(FormStack.Session["startupExit"]))
                {
                    Close();
                }
                else
                {
                    FormStack.Show(typeof(ShowErrorForm));
                    RemoveSplashScreen();                    
                }
                return;
            }

            // если не запретили использовать MainMenu4Custom и MenuItem4Custom
            if (!FormControl.NoMenuMode)
            {
                // создаем меню, если не найдено найдено базовое
                CreateMainMenu();
            }

            // The instance id comes from the command-line argument first, then falls back to the
            // applicationId setting.
            string appInstanceId = MainApp.ArgumentsAppInstanceId;
            if (string.IsNullOrEmpty(appInstanceId))
                appInstanceId = MainApp.Configuration.AppSettings["applicationId"];

            AppInstanceInfo info = AppInstanceInfo.SearchApplicationInfoById(appInstanceId);

            // With no matching instance, SelectApp(false) decides. It returns true only on the
            // forced-app-id path after selecting and logging in. Otherwise it shows
            // AppSelectionForm and returns false, so FormStack_Closed continues after that form
            // closes.
            if (info != null)
            {
                // ищем путь
                string documentsPath = info.GetDocumentsPath();

                // The splash shows the logo of the instance found before it is opened.
                Splash.SetLogo(info.AppId, documentsPath);

                RunApp(info);
            }
            else
                if (SelectApp(false) && !BeginOnStartHandler())
                    Login();
                
        }


        /// <summary>
        /// Метод "запускает" выбранное приложение, пользуясь методом CallSelectApp
        /// Электронные документы: отправляем и выгручаем их до начала логина
        /// </summary>
        /// <param name="appInfo"></param>
        private void RunApp(AppInstanceInfo appInfo)
        {            
            // If an OnStart handler operation exists, it is shown in ActionForm and Login waits
            // until that form closes (startOnStartHandler branch of FormStack_Closed). Otherwise
            // Login runs at once. If opening the instance fails, neither happens.
            if (CallSelectApp(appInfo) && !BeginOnStartHandler())
                Login();
        }

        private bool SelectApp(bool autoSelect)
        {
            // Clears the flags left by a previous MainForm close, so EndingAppFlag and
            // ChangingAppFlag start out false for the app about to be chosen.
            FormStack.Session["ChangeApp"] = null;
            FormStack.Session["EndApp"] = null;

            AppInstanceInfoList appInfos = AppInstanceInfo.SearchEarlyConnectedApps();

            //на случай если было запрошено открытие определённого приложения
            string strNeedAppId = FormStack.Session["forceSelectAppId"] as string;
            // A forced app id is used once and then cleared. If it is not in the list, selection
            // falls through to the normal path below.
            if (!string.IsNullOrEmpty(strNeedAppId))
            {
                FormStack.Session["forceSelectAppId"] = null;

                if (appInfos != null)
                {
                    AppInstanceInfo selectedApp = appInfos.FindById(strNeedAppId);
                    if (selectedApp != null)
                    {
                        if (CallSelectApp(selectedApp))
                        {
                            Login();
                            return true;
                        }
                        return false;
                    }
                }
            }

            // Without any earlier connected instance, AppSelectionForm is shown so the user can
            // connect. False tells the caller that the next step comes from FormStack_Closed.
            if (appInfos == null || appInfos.Count == 0) //если сервер не стартовал, то и схр, используем поиск по папкам и реестру
            {
                // вызываем апплет соединения
                FormStack.Show(typeof(AppSelectionForm));
                RemoveSplashScreen();

                return false;
            }
            // Example: one instance and autoSelect true opens it directly and returns true. Two
            // instances, or autoSelect false, stores the list under avaibleApps and shows
            // AppSelectionForm. Every call in this class passes false, so this single-instance
            // shortcut is not taken from here.
            if (appInfos.Count == 1 && autoSelect)
            {
                AppInstanceInfo selectedApp = appInfos[0];
                if (!CallSelectApp(selectedApp))
                {
                    return false;
                }
            }
            else
            {
                FormStack.Session["avaibleApps"] = appInfos;
                FormStack.Show(typeof(AppSelectionForm));
                RemoveSplashScreen();

                return false;
            }

            return true;
        }

        /// <summary>
        /// При успешном запуске программы, выдает информацию о программе.
        /// </summary>
        private void ShowAdScreens()
        {
            // Example: when ConfigurationPath is empty, helpPath stays empty, Directory.Exists
            // returns false, and MainPath\Help is tried instead. If that folder is missing too, no
            // screens are shown.
            string helpPath = "";

            if (!string.IsNullOrEmpty(PathConfiguration.ConfigurationPath))
                helpPath = System.IO.Path.Combine(PathConfiguration.ConfigurationPath, "Help");

            if (!System.IO.Directory.Exists(helpPath))
            {
                helpPath = System.IO.Path.Combine(PathConfiguration.MainPath, "Help");

                if (!System.IO.Directory.Exists(helpPath))
                    return;
            }
            
            // Only files named info*.png are shown, and an empty match ends the method.
            string[] files = System.IO.Directory.GetFiles(helpPath, "info*.png");
            if (files.Length == 0)
            {
                return;
            }

            try
            {
                // ShowStartupInfo defaults to 1, and 0 turns the screens off. If the key is
                // missing, the exception this raises is swallowed and the screens are shown.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Apps\\Alnotor MobileSMARTS"))
                {
                    int showInfo = Convert.ToInt32(key.GetValue("ShowStartupInfo", 1));
                    if (showInfo == 0) //отображать экран информации запрещено
                        return;
                }
            }
            catch { }

            List<string> infoList = new List<string>(files);
            // Default string sort, so info10.png comes before info2.png.
            infoList.Sort();
            InfoForm infoForm = new InfoForm();
            infoForm.InfoScreens = infoList.ToArray();
            infoForm.ShowFinalButtons = true;
            // The splash is pushed back on its own thread through Invoke so the modal info form is
            // not hidden under it.
            if (splash != null)
            {
                splash.Invoke((ThreadStart)delegate
                {
                    splash.TopMost = false;
                    splash.SendToBack();
                });
            }
            infoForm.ShowDialog();

            // When the user chooses not to see the screens again, 0 is written; any registry
            // failure is ignored.
            if (infoForm.NotShowAnyMore)
            {
                try
                {
                    using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Apps\\Alnotor MobileSMARTS", true))
                    {
                        key.SetValue("ShowStartupInfo", 0, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Replaces the form menu with one holding a single item. AfterOnLoad calls this only when
        /// NoMenuMode is off, and the Menu getter still returns null in kiosk mode.
        /// </summary>
        private void CreateMainMenu()
        {
            mainMenu1 = new MainMenu();
            menuItem1 = new MenuItem();

            this.SuspendLayout();

            mainMenu1.MenuItems.Add(menuItem1);
            menuItem1.Text = LR.Get("Меню");
            this.Menu = mainMenu1;

            this.ResumeLayout();
        }

        /// <summary>        
        /// главное меню формы
        /// если установлен режим без меню или режим киоска, возвращает null,
        /// иначе - меню формы
        /// </summary>
        public new MainMenu Menu
        {
            // Hides Form.Menu. The getter reports null in NoMenuMode or Kiosk even when base.Menu
            // is set, while the setter always writes base.Menu.
            get
            {
                // если установлен режим без меню или киоск, то возвращаем null
                if (FormControl.NoMenuMode || FormOptions.Kiosk)
                    return null;

                // иначе - меню Формы
                return base.Menu;
            }
            set
            {
                base.Menu = value;
            }
        }

        /// <summary>
        /// нажатие кнопки закрыть на форме списка приложений или на форме главного меню
        /// или при нажатии соответствующей кнопки на форме ввода логин/пароль
        /// </summary>
        private bool EndingAppFlag
        {
            // True only when EndApp is present in the session and holds boolean true; null counts
            // as false.
            get { return FormStack.Session["EndApp"] != null && (bool)FormStack.Session["EndApp"]; }
        }
        /// <summary>
        /// нажатие кнопки на главном меню "сменить базу (приложение)"
        /// </summary>
        private bool ChangingAppFlag
        {
            get { return FormStack.Session["ChangeApp"] != null && (bool)FormStack.Session["ChangeApp"]; }
        }

        /// <summary>
        /// Only a close request made while CheckUpdate is in the session leads to NeedUpdate.
        /// NeedUpdate itself then also requires NeedUpdateApp.
        /// </summary>
        private void MainApp_CloseRequest(object sender, EventArgs e)
        {
            // если закрытие произошло по запросу обновления
            if (FormStack.Session["CheckUpdate"] != null)
            {
                NeedUpdate();
            }
        }

        /// <summary>
        /// Result of MainApp.StartupInitialize, read by AfterOnLoad, the ShowErrorForm branch and
        /// OnClosing.
        /// </summary>
        private bool startupInitialized = false;
        private MainMenu mainMenu1;
        private MenuItem menuItem1;

        /// <summary>
        /// Each startOn* flag marks which Begin* method opened the current ActionForm. Each Begin*
        /// method clears its flag first and sets it only when it actually shows ActionForm. The
        /// ActionForm branch of FormStack_Closed checks them in the order login, start,
        /// start-login, exit.
        /// </summary>
        private bool startOnLoginHandler = false;
        private bool startOnStartHandler = false;
        private bool startOnStartLoginHandler = false;
        private bool startOnExitHandler = false;

        /// <summary>
        /// Dispatch uses exact runtime types, so a subclass of one of these forms would not match
        /// any branch.
        /// </summary>
        private void FormStack_Closed(object sender, EventArgs e)
        {
            if (sender.GetType() == typeof(WaitScreenWindow))
                return;

            // Both login forms end in PostLogin: the app continues if a user is in the session and
            // exits otherwise.
            if (sender.GetType() == typeof(BarcodeLoginForm) ||
                sender.GetType() == typeof(LoginForm))
            {
                PostLogin();
                return;
            }

            // While an app update is pending, closing the selection form does not continue
            // startup.
            if (sender.GetType() == typeof(AppSelectionForm))
            {
                // при обновлении места не будет
                if (FormStack.Session["NeedUpdateApp"] != null)
                    return;

                PostSelectApp();
                return;
            }

            if (sender.GetType() == typeof(WarehouseSelectionForm))
            {
                // A non-zero stack count means other forms are still open, so the flow waits. No
                // chosen warehouse sends the user back to login.
                if (FormStack.StackCount != 0)
                    return;

                if (MainApp.CurrentWarehouseWithNull == null)
                {
                    Login();
                    return;
                }

                StartMainForm();
                return;
            }

            if (sender.GetType() == typeof(MainForm))
            {
                // EndApp or ChangeApp first gives the exit handler a chance to run. With no
                // handler, ChangeApp clears the current app and reselects, and EndApp exits.
                // Without either flag, the MainForm close is a logout and Login runs again.
                if (EndingAppFlag || ChangingAppFlag)
                {
                    // The exit handler has already been started, so the startOnExitHandler branch
                    // for ActionForm finishes the exit or app change.
                    if (startOnExitHandler)
                        return;

                    if (!BeginOnExitHandler())
                    {
                        if (ChangingAppFlag)
                        {
                            MainApp.CurrentApp = null;

                            if (!SelectApp(false))
                                return;
                        }
                        else
                            Exit();
                    }
                }
                else
                {
                    Login();
                }
            }

            if (sender.GetType() == typeof(ShowErrorForm))
            {
                // Waits until every stacked form is closed. A failed startup exits. Otherwise the
                // previously selected instance is retried, or selection starts again.
                if (FormStack.StackCount != 0)
                    return;

                if (!startupInitialized)
                {
                    Exit();
                    return;
                }

                if (FormStack.Session["selectedApp"] is AppInstanceInfo)
                {
                    AppInstanceInfo appInfo = FormStack.Session["selectedApp"] as AppInstanceInfo;

                    RunApp(appInfo);
                }
                else 
                {
                    SelectApp(false);
                }
            }

            if (sender.GetType() == typeof(ActionForm))
            {
                // Only the first set flag in this else-if chain is handled. The login-user handler
                // ends like StartMainForm's no-handler path, unless the handler set EndApp.
                if (startOnLoginHandler)
                {
                    startOnLoginHandler = false;

                    if (FormStack.Session["EndApp"] != null && (bool)FormStack.Session["EndApp"])
                    {
                        Exit();
                    }
                    else
                    {
                        ShowAdScreens();

                        FormStack.Show(typeof(MainForm));
                        RemoveSplashScreen();
                        HideWaitMessage();
                    }
                }
                else
                    if (startOnStartHandler)
                    {
                        // The start handler ran before login; login follows unless EndApp was set.
                        startOnStartHandler = false;

                        if (FormStack.Session["EndApp"] != null && (bool)FormStack.Session["EndApp"])
                        {
                            Exit();
                        }
                        else
                        {
                            Login();
                        }
                    }
                    else
                        if (startOnStartLoginHandler)
                        {
                            // The start-login handler comes from ProcessLogin. An aborted handler
                            // or EndApp exits. Otherwise CheckLogin continues. When no user was
                            // chosen, a 3000 ms balloon appears and ProcessLogin runs again,
                            // reopening the handler or BarcodeLoginForm.
                            ActionForm af = sender as ActionForm;

                            startOnStartLoginHandler = false;

                            if (af.IsAborted ||
                                (FormStack.Session["EndApp"] != null && (bool)FormStack.Session["EndApp"]))
                            {
                                Exit();
                            }
                            else
                            {
                                if (!CheckLogin())
                                {
                                    Baloon.ShowErrorAnyway(LR.Get("Пользователь не выбран"), 3000);
                                    ProcessLogin();
                                }
                            }
                        
                        }
                    else
                        if (startOnExitHandler)
                        {
                            // The exit handler has finished: an app change clears CurrentApp and
                            // reselects, anything else exits.
                            if (ChangingAppFlag)
                            {
                                MainApp.CurrentApp = null;
                                if (!SelectApp(false))
                                    return;
                            }
                            else
                                Exit();
                        }
            }
        }

        /// <summary>
        /// По запросу вывода диалога произошло закрытие формы AppSelectionForm
        /// </summary>
        private void PostSelectApp()
        {
            // A null selectedApp means the selection form closed without a choice, which ends the
            // program.
            AppInstanceInfo selectedApp = FormStack.Session["selectedApp"] as AppInstanceInfo;

            if (selectedApp == null)
            {
                Exit();
                return;
            }

            RunApp(selectedApp);
        }

        /// <summary>
        /// Метод производит "выбор" приложения или же его запуск, после выбора приложения с помощью метода SelectApp
        /// </summary>
        /// <param name="info"></param>
        private bool CallSelectApp(AppInstanceInfo info)
        {
            // сначала ищем файл языка и если такой есть - используем его
            var langFile = System.IO.Path.Combine(info.GetDocumentsPath(), "lang.txt");
            // A lang.txt in the instance's documents folder is loaded before any text below is
            // fetched through LR.Get.
            if (System.IO.File.Exists(langFile))
            {
                LR.Initialize(langFile);
            }

            ShowWaitMessage(LR.Get("...обновление информации о базе...") + "\r\n" + LR.Get("...подождите..."));

            // The refreshed info returned here replaces the argument for the rest of the method.
            info = MainApp.RefreshAppInfo(info, false);

            ShowWaitMessage(LR.Get("...открытие базы...") + "\r\n" + LR.Get("...подождите..."));

            bool selectRes = false;
            try
            {
                // On UnauthorizedAccessException, forced authentication is switched on and the
                // login UI is shown. False stops the caller. Later, CheckLogin calls RunApp again
                // when IsForceAuth is set and MainApp.CurrentApp is not null.
                selectRes = MainApp.SelectApp(info);
            }
            catch (UnauthorizedAccessException)
            {
                BarcodeLoginForm.IsForceAuth = true;
                HideWaitMessage();
                MainApp.ProcessLogin();
                RemoveSplashScreen();
                return false;
            }
            if (selectRes)
                return true;

            
            // A failed open checks for a pending update before the error form. If one is pending,
            // the updater starts and the program exits.
            if (NeedUpdate())
                return false;
             
            // если вернули false, до показываем соответствующую форму
            FormStack.Show(typeof(ShowErrorForm));
            RemoveSplashScreen();
            return false;


        }

        /// <summary>
        /// Launches the updater from MainPath with the storage service's update URL as its
        /// argument, then exits. OnClosed skips the autorun question because NeedUpdateApp is set.
        /// </summary>
        private bool NeedUpdate()
        {
            // если база требует обновления
            if (FormStack.Session["NeedUpdateApp"] != null)
            {
                string fullpath = System.IO.Path.Combine(PathConfiguration.MainPath, "Alnotor.UpdateClient.exe");
                System.Diagnostics.Process.Start(fullpath, MainApp.DataStorageService.UpdateServiceUrl);
                Exit();
                return true;
            }
            return false;
        }


        #region Авторизация пользователя
        public void ShowChangeUserUI()
        {
        }

        /// <summary>
        /// Выбираем метод входа пользователя, в зависимости от настроек базы
        /// </summary>
        private void Login()
        {
            // Tries each automatic path in order: forced second authentication, a user id from the
            // arguments, a sole password-less user, first-run autologin, then combined mode with
            // connection credentials. The first success stores the user and calls PostLogin. If
            // none succeeds, the login UI is shown.
            try {
                if (BarcodeLoginForm.TryForceAuthSecondLogin()) {
                    PostLogin();
                    return;
                }
                // сначала ищем в конфигурации - id пользователя, под которым пытаемся зайти
                if (!string.IsNullOrEmpty(MainApp.ArgumentsAutoLoginUserId))
                {
                    User user = Alnotor.Warehouse.Environment.Users.FindById(MainApp.ArgumentsAutoLoginUserId);
                    if (user != null) {
                        FormStack.Session["currentUser"] = user;
                        PostLogin();
                        return;
                    }
                }
                // только один пользователь - с пустым паролем    или имеет в качестве пароля md5 от пустой строки
                if (Alnotor.Warehouse.Environment.Users.Count == 1)
                {
                    // Example: one user whose Password is empty or the MD5 of an empty string logs
                    // in with no prompt. With two users this step is skipped, even if both have
                    // empty passwords.
                    if (Alnotor.Warehouse.Environment.Users[0].Password == string.Empty || Alnotor.Warehouse.MD5.IsMD5FromEmptyString(Alnotor.Warehouse.Environment.Users[0].Password))
                    {
                        FormStack.Session["currentUser"] = Alnotor.Warehouse.Environment.Users[0];
                        PostLogin();
                        return;
                    }
                }

                // при запуске, если есть параметры автологина
                if (firstLogin && BarcodeLoginForm.TryAutologin())
                {
                    PostLogin();
                    return;
                }

                // в случае, если в настройках входа указано, что могут входить все зарегистрированные пользователи - имя и пароль на форме заполняются автоматически из настроек соединения
                if (string.Compare(MainApp.Configuration["network"]["loginMode"], "combined", true) == 0 &&     // параметр равен combined равен "комбинированный"
                    MainApp.DataStorageService is DefaultDataStorageService)
                {
                    // In combined mode, the connection's network credentials are matched against
                    // the registered users.
                    DataStorage ds = (MainApp.DataStorageService as DefaultDataStorageService).DataStorage;
                    if (ds != null && ds.Credentials is System.Net.NetworkCredential)
                    {
                        string uname = (ds.Credentials as System.Net.NetworkCredential).UserName;
                        string pass = (ds.Credentials as System.Net.NetworkCredential).Password;

                        // The connection password is compared first as ComputeMD5HashFromString,
                        // then as MD5.Digest(...).ToString() if the first form finds nobody.
                        var installerUsers = Alnotor.Warehouse.Environment.Users.FindByPassword(Alnotor.Warehouse.MD5.ComputeMD5HashFromString(pass));
                        if (installerUsers == null || installerUsers.Count == 0)
                        {
                            // пробуем без хэширования
                            installerUsers = Alnotor.Warehouse.Environment.Users.FindByPassword(Alnotor.Warehouse.MD5.Digest(pass).ToString());
                        }

                        // найдено подходящее сочетание имя пользователя-пароль. авторизуем и запускаем программу
                        foreach (User user in installerUsers)
                        {
                            // The user Id must equal the connection's user name exactly (ordinal,
                            // case-sensitive); otherwise the loop falls through to the login UI.
                            if (user.Id == uname)
                            {
                                FormStack.Session["currentUser"] = user;
                                PostLogin();
                                return;
                            }
                        }
                    }
                }

                // если нет авто-входа/сессии - показываем форму логина
                MainApp.ProcessLogin();
                // The splash and wait text are removed so the login UI opened by
                // MainApp.ProcessLogin is not covered.
                RemoveSplashScreen();
                HideWaitMessage();
            } finally {
                // Runs even on the early returns above, so later Login calls never try autologin
                // again.
                firstLogin = false;
            }
        }


        /// <summary>
        /// Он же PostLoginForm. Метод "вызывается" после закрытия формы "LoginForm".
        /// </summary>        
        private void PostLogin()
        {
            // No user in the session means the login was not completed, so the program closes.
            if (!CheckLogin())
                Exit();
        }

        private bool CheckLogin()
        {
            // alreadyLogined is reset to false whenever it was true.
            if (FormStack.Session.Contains("alreadyLogined")
                && (bool)FormStack.Session["alreadyLogined"])
            {
                FormStack.Session["alreadyLogined"] = false;
            }

            // Under forced authentication, the current instance is opened again instead of going
            // on to warehouse selection. True keeps PostLogin from exiting.
            if (BarcodeLoginForm.IsForceAuth && MainApp.CurrentApp != null)
            {
                RunApp(MainApp.CurrentApp);
                return true;
            }

            // метод просто проверяет наличие параметра в сессии с выбранным пользователем. никакого входа нет
            User selectedUser = FormStack.Session["currentUser"] as User;

            if (selectedUser == null)
                return false;
           
            // The current warehouse is cleared so SelectWarehouse starts from the new user's
            // warehouses.
            MainApp.CurrentUser = selectedUser;
            MainApp.CurrentWarehouse = null;

            SelectWarehouse();
            return true;
        }


        #endregion // Авторизация пользователя

        #region Выбор склада в форме запуска приложения
        private void SelectWarehouse()
        {
            if (MainApp.CurrentUser == null)
                return;
            // Example counts: 0 warehouses shows a message and closes, 1 picks it and starts
            // MainForm, and 3 shows WarehouseSelectionForm, whose close continues in
            // FormStack_Closed.
            if (MainApp.CurrentUser.WarehouseIds.Count == 0)
            {
                MessageBox.Show(LR.Get("Для данного пользователя недоступен ни один склад."));
                Close();
            }
            else if (MainApp.CurrentUser.WarehouseIds.Count == 1)
            {
                MainApp.CurrentWarehouse = MainApp.CurrentUser.GetWarehouse(0);
                StartMainForm();
            }
            else
            {
                FormStack.Show(typeof(WarehouseSelectionForm));
                RemoveSplashScreen();
                HideWaitMessage();
            }
        }

        private void PostSelectWarehouse()
        {
          
        }
        #endregion // Выбор склада в форме запуска приложения


        /// <summary>
        /// Производим предзагрузку данных для "документов"
        /// </summary>
        /// <param name="silent"></param>
        private bool PreloadDocs(bool silent)
        {
            // Errors are caught here and reported as false, with a message unless silent.
            // StartMainForm passes silent and discards the result, so a preload error is only
            // logged and startup goes on.
            bool res = true;

            try
            {
                // Without a current group nothing is loaded and the result stays true.
                if (MainApp.CurrentGroup != null)
                {
                    ShowWaitMessage(LR.Get("...загрузка данных...") + "\r\n" + LR.Get("...подождите..."));
                    // The hideDemoDocumentTypes setting filters the document types loaded.
                    DocumentStorage.UpdateDescriptions(MainApp.CurrentGroup.GetDocumentTypes(MainApp.Configuration.AppSettings.GetBoolean("hideDemoDocumentTypes")));
                    HideWaitMessage();
                }
            }
            catch (Exception e)
            {
                Log.Write(LR.Get("Ошибка в файлах документов"), e);
                if (!silent)
                    MessageBox.Show(LR.Get("Ошибка в файлах документов") + ". " + e.Message);
                res = false;
            }
            return res;
        }


        private void StartMainForm()
        {
            try
            {
                // Errors inside PreloadDocs are handled there; this catch closes the form on
                // anything else that escapes it.
                PreloadDocs(true);
            }
            catch (Exception e)
            {
                Log.Write("MainForm.Login", e);
                MessageBox.Show(LR.Get("Ошибка предзагрузки данных.") + e.Message);
                Close();
                return;
            }

            // If a login handler was started, MainForm is shown later from the ActionForm branch
            // of FormStack_Closed, not here.
            bool startedOnLoginHandler = BeginOnLoginUserHandler();
            if (!startedOnLoginHandler)
            {
                // в случае успешной проверки пользователя показываем ему главное меню
                ShowAdScreens(); //выводим информацию о программе, если есть

                FormStack.Show(typeof(MainForm));
                RemoveSplashScreen();
                HideWaitMessage();
            }
        }

        #region Обработчики
        private bool BeginOnLoginUserHandler()
        {
            startOnLoginHandler = false;
            // Unlike the other Begin* methods, this one takes the handler name from the current
            // group rather than from the environment. It returns false when there is no name, no
            // such operation or no actions.
            if (string.IsNullOrEmpty(MainApp.CurrentGroup.OnStartHandlerName))
            {
                // не задана операция-обработчик при входе для данного склада
                return false;
            }

            Operation handlerOperation = Alnotor.Warehouse.Environment.Operations.FindByName(MainApp.CurrentGroup.OnStartHandlerName);
            if (handlerOperation == null || handlerOperation.Actions == null || handlerOperation.Actions.Count == 0)
            {
                return false;
            }

            // Example: actions [non-interactive, interactive] stop at the second with true. An
            // exception while reading Interactive also counts as interactive.
            bool hasUserActions = false;
            // Проходим по всем действиям. Если хотя бы одно действие интерактивное, запускаем с выводом окна, иначе без вывода окна
            foreach (Action act in handlerOperation.Actions)
            {
                try
                {
                    if (act.Interactive)
                    {
                        hasUserActions = true;
                        break;
                    }
                }
                catch (Exception e)
                {
                    Log.Write("BeginOnStartHandler", e);
                    hasUserActions = true;
                    break;
                }
            }

            handlerOperation.ParentActivity = null;

            startOnLoginHandler = true;
            // The operation is stored under editedDocument before ActionForm is shown.
            FormStack.Session["editedDocument"] = handlerOperation;

            // A non-interactive handler runs behind a wait message. An interactive one makes this
            // form visible and removes the splash so the user can see the ActionForm.
            if (!hasUserActions)
            {
                ShowWaitMessage(LR.Get("...вход пользователя...") + "\r\n" + LR.Get("...подождите..."));
            }

            FormStack.Show(typeof(ActionForm), hasUserActions);

            if (hasUserActions)
            {
                this.Visible = true;
                RemoveSplashScreen();
            }
            return true;
        }

        /// <summary>
        /// Runs the environment-wide start handler before login, with the same interactive check as
        /// BeginOnLoginUserHandler.
        /// </summary>
        private bool BeginOnStartHandler()
        {
            startOnStartHandler = false;

            Operation handlerOperation = Alnotor.Warehouse.Environment.OnStartHandler;
            if (handlerOperation == null || handlerOperation.Actions == null || handlerOperation.Actions.Count == 0)
            {
                return false;
            }

            bool hasUserActions = false;
            // Проходим по всем действиям. Если хотя бы одно действие интерактивное, запускаем с выводом окна, иначе без вывода окна
            foreach (Action act in handlerOperation.Actions)
            {
                try
                {
                    if (act.Interactive)
                    {
                        hasUserActions = true;
                        break;
                    }
                }
                catch (Exception e)
                {
                    Log.Write("BeginOnStartHandler", e);
                    hasUserActions = true;
                    break;
                }
            }

            handlerOperation.ParentActivity = null;

            startOnStartHandler = true;
            if (!hasUserActions)
            {
                ShowWaitMessage(LR.Get("...обработка запуска...") + "\r\n" + LR.Get("...подождите..."));
            }

            FormStack.Session["editedDocument"] = handlerOperation;

            FormStack.Show(typeof(ActionForm), hasUserActions);

            if (hasUserActions)
            {
                this.Visible = true;
                RemoveSplashScreen();
            }
            return true;
        }

        /// <summary>
        /// Runs the environment-wide login handler, reached from ProcessLogin. When it closes,
        /// FormStack_Closed calls CheckLogin under startOnStartLoginHandler.
        /// </summary>
        private bool BeginOnLoginHandler()
        {
            startOnStartLoginHandler = false;

            Operation handlerOperation = Alnotor.Warehouse.Environment.OnLoginHandler;
            if (handlerOperation == null || handlerOperation.Actions == null || handlerOperation.Actions.Count == 0)
            {
                return false;
            }

            bool hasUserActions = false;
            // Проходим по всем действиям. Если хотя бы одно действие интерактивное, запускаем с выводом окна, иначе без вывода окна
            foreach (Action act in handlerOperation.Actions)
            {
                try
                {
                    if (act.Interactive)
                    {
                        hasUserActions = true;
                        break;
                    }
                }
                catch (Exception e)
                {
                    Log.Write("BeginOnStartHandler", e);
                    hasUserActions = true;
                    break;
                }
            }

            handlerOperation.ParentActivity = null;

            startOnStartLoginHandler = true;
            if (!hasUserActions)
            {
                ShowWaitMessage(LR.Get("...обработка запуска...") + "\r\n" + LR.Get("...подождите..."));
            }

            FormStack.Session["editedDocument"] = handlerOperation;

            FormStack.Show(typeof(ActionForm), hasUserActions);

            HideWaitMessage();  //Тут скрываем всегда, потому потом проверяем еще логин и может остаться висеть. При закрытии формы, пояавиться снова.

            if (hasUserActions)
            {
                this.Visible = true;
                RemoveSplashScreen();
            }
            return true;
        }

        /// <summary>
        /// The exit handler is always shown non-interactive and with no wait message. When it
        /// closes, the ActionForm branch exits or changes the app.
        /// </summary>
        private bool BeginOnExitHandler()
        {
            startOnExitHandler = false;

            Operation handlerOperation = Alnotor.Warehouse.Environment.OnExitHandler;
            if (handlerOperation == null || handlerOperation.Actions == null || handlerOperation.Actions.Count == 0)
            {
                return false;
            }

            handlerOperation.ParentActivity = null;

            startOnExitHandler = true;
            FormStack.Session["editedDocument"] = handlerOperation;

            FormStack.Show(typeof(ActionForm), false);
            return true;
        }
        #endregion

        #region Splash

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }

        private Splash splash;
        /// <summary>
        /// Runs on the splash thread. Application.Run blocks that thread until the splash's message
        /// loop ends.
        /// </summary>
        public void ShowSplashScreen()
        {
            splash = new Splash();
            System.Windows.Forms.Application.Run(splash);
        }

        public void RemoveSplashScreen()
        {
            // Does nothing once removed, so it can be called repeatedly along the startup paths.
            if (splash == null) return;
            // InvokeRequired is true when called from a thread other than the splash's own, so
            // KillMe is run on the splash thread.
            if (splash.InvokeRequired)
            {
                splash.Invoke((EventHandler)(splash.KillMe));
            }
            else
            {
                splash.KillMe(this, EventArgs.Empty);
            }
            // The field is cleared after disposal so later calls and ShowAdScreens see no splash.
            splash.Dispose();
            splash = null;
        }

        #endregion

        /// <summary>
        /// Close goes through OnClosing and OnClosed; an exception from it is only logged.
        /// </summary>
        private void Exit()
        {
            try
            {
                Close();
            }
            catch (Exception e)
            {
                Log.Write("Exit", e);
            }
        }

        /// <summary>
        /// останавливаем таймеры бросаем события(корректно завершается спулер)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // разбираемся с дебагером 
            if (MainApp.Debugger != null)
            {
                // The debugger is disposed and cleared so a repeated close does not touch it
                // again.
                MainApp.Debugger.Dispose();
                MainApp.Debugger = null;
            }
            
            // MainApp.DisposeAll is called only after a successful StartupInitialize.
            if (startupInitialized)
            {
                // прерывание таймеров
                MainApp.DisposeAll();
            }

            base.OnClosing(e);
        }

        public Control FocusedControl
        {
            // Returns the form itself when it has focus. Otherwise it searches depth-first in
            // control order and returns null if nothing is focused.
            get
            {
                if (this.Focused)
                {
                    return this;
                }

                return FindFocusedControl(this.Controls);
            }
        }

        private Control FindFocusedControl(Control.ControlCollection cols)
        {
            Control ctrl;
            foreach (Control child in cols)
            {
                if (child.Focused)
                {
                    return child;
                }

                // Each child's subtree is searched before the next sibling, so the first focused
                // control in that order is returned.
                ctrl = FindFocusedControl(child.Controls);

                if (ctrl != null)
                {
                    return ctrl;
                }
            }
            return null;
        }

		#region Механизм отображения надписи "...загрузка...подождите..."

		/// <summary>
		/// Created on the first ShowWaitMessageFull call, added to Controls and reused afterwards.
		/// </summary>
		private CompactForms.Label waitLabel;

        public void ShowWaitMessage(string strText)
        {
            // Wait text is always dark gray; ShowWaitMessageFull lets callers pick the color.
            ShowWaitMessageFull(strText, Color.DarkGray);
        }

        public void ShowWaitMessageFull(string strText, Color foreColor)
        {
            if (waitLabel == null)
            {
                waitLabel = new Alnotor.CompactForms.Label();
                this.Controls.Add(waitLabel);
            }
			
            // Both branches apply the same settings; the Invoke branch moves them onto the label's
            // thread.
            if (waitLabel.InvokeRequired)
            {
				waitLabel.Invoke((ThreadStart) delegate
				{
					waitLabel.ForeColor = foreColor;
					waitLabel.Font = new Font("Tahoma", 8, FontStyle.Bold);
					
					waitLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
					waitLabel.Width = this.Width - 8;
					waitLabel.Text = strText;

					waitLabel.Width = this.Width - 4;
					waitLabel.Location = new Point(2, (this.Height - waitLabel.RealHeight) / 2);
					waitLabel.Visible = true;
					waitLabel.SendToBack();
				});
            }
            else
            {
                waitLabel.ForeColor = foreColor;
                waitLabel.Font = new Font("Tahoma", 8, FontStyle.Bold);
                						
				waitLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
				// The width is set to Width-8 before the text and widened to Width-4 after it, and
				// RealHeight is then used for centering. Example: form height 480 and RealHeight
				// 40 give y = (480-40)/2 = 220.
				waitLabel.Width = this.Width - 8;
				waitLabel.Text = strText;

				waitLabel.Width = this.Width - 4;
				waitLabel.Location = new Point(2, (this.Height - waitLabel.RealHeight) / 2);
				waitLabel.Visible = true;
				// SendToBack puts the label behind the form's other controls.
				waitLabel.SendToBack();
			}

            // DoEvents handles pending messages so the label paints before the caller continues
            // with blocking work.
            Application.DoEvents();
        }

		public void HideWaitMessage()
		{
			// Does nothing when the label was never created, is disposed or is already hidden.
			if (waitLabel == null || waitLabel.IsDisposed || !waitLabel.Visible) return;
			
            waitLabel.Visible = false;

			Application.DoEvents();
			// Refresh repaints the area the hidden label covered.
			this.Refresh();
		}

		#endregion

		/// <summary>
		/// Производит обработку события "нажатие кнопки пользователь"
		/// </summary>
		public void ProcessLogin()
		{
			// The login handler comes first. Without one, BarcodeLoginForm is shown, and either
			// form's close continues in FormStack_Closed.
			if (!BeginOnLoginHandler())
				FormStack.Show(typeof(BarcodeLoginForm));
		}

        protected override void Dispose(bool disposing)
        {
            // Disposes the components container, then lets the base form dispose the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: a borderless 640x480 window with no control box and with key preview on.
        /// The constructor then resizes it to the screen.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "BaseForm";
            this.Text = "MobileSMARTS";
            this.ResumeLayout(false);
        }
	}
}
