/*
 * Opens, checks and reopens the QB connection, and offers small WPF helpers for alerts, dialogs
 * and delayed work on the UI thread. MakeCurrentConnectionAlive probes the host and falls back to
 * StartQBConnection. StartQBConnection opens a session, clears the main view model's session flag,
 * shows any failure to the user and writes the resulting company and host into StaticDataProvider.
 * The connection path reuses the popup helpers, so its failure text is shown through
 * ShowPopupAlert.
 */
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.StaticData;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;
using ServiceLocator = CommonServiceLocator.ServiceLocator;
using Telerik.Windows.Controls;
using QBService;
using System.Threading;
using ImportService.Helper;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    public class UIManager
    {
        /// <summary>
        /// Shared by every ShowAlert call, so all desktop alerts go through this one manager
        /// instance.
        /// </summary>
        static RadDesktopAlertManager manager = new RadDesktopAlertManager();
        static readonly SystemLogger Log = SystemLogger.getLogger(typeof(UIManager));
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Dalteren.PRIVERIO.QBCompany MakeCurrentConnectionAlive()
        {
            
            try
            {
                // A null host reply counts as a lost session and starts a fresh connection. Any
                // non-null reply keeps the cached company without reading it again.
                if (QBService.QBCompanyService.FetchHostDetails() == null)
                    return StartQBConnection();
            }
            catch (Exception) {
                // When the probe throws, the session is closed before reconnecting.
                QBService.QBSessionManager.CloseQBConnection();
                return StartQBConnection();
            }
            return StaticData.StaticDataProvider.Instance.CurrentCompany;

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Dalteren.PRIVERIO.QBCompany StartQBConnection(string companyFileName = null)
        {
            // Both stay null unless the open succeeds. They are written to StaticDataProvider at
            // the end on every path, so a failed attempt clears the cached company and host.
            Dalteren.PRIVERIO.QBCompany _CurrentCompany = null;
            Dalteren.PRIVERIO.HostInfo hostInfo = null;
            try
            {
                

                try
                {
                    // A missing or unreadable version setting is ignored, and the connection is
                    // still attempted.
                    QBSessionManager.SetUserQbVersion(ImportConstantHelper.GetUserImportSetting().UserVersion);
                }
                catch (Exception) { }

                bool MultiUserMode;
                // The multi-user flag changes only when the setting parses as a bool. For example,
                // "true" sets it, while an empty or malformed value leaves the earlier value in
                // place.
                if (bool.TryParse(Dalteren.Common.ServiceFactory.SettingsService.GetProperty(Helpers.Constants.AlwaysEnableMultiUserMode), out MultiUserMode))
                    QBSessionManager.MultiUserMode = MultiUserMode;

                    string status = string.Empty;
                    if (companyFileName == null)
                        status = QBService.QBSessionManager.OpenQBConnection();
                    else
                        status = QBService.QBSessionManager.OpenQBConnection(companyFileName);

                    // Any status other than "OK" (QB_CONN_STATUS_OPEN) or "FileNotFound" is shown to the user as
                    // the failure text, and the company and host stay null. Only "OK" goes on
                    // to read the company and host details.
                    if (status != Dalteren.Common.Constants.QB_CONN_STATUS_OPEN && status != "FileNotFound")
                    {
                        ServiceLocator
                            .Current
                            .GetInstance<MainViewModel>().IsSessionRequested = false;
                        ServiceLocator
                            .Current
                            .GetInstance<MainViewModel>().OnNavigateTo(NavigationType.Home);

                        // Invoke is synchronous and ShowPopupAlert opens a modal dialog, so this
                        // method does not return until the user closes the alert.
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            UIManager.ShowPopupAlert(Resources.NotAbleToConnectTitle, status, null);
                        }));
                    }
                    else if (status == "FileNotFound")
                    {
                        // A missing file ends the request quietly: the flag is cleared and the
                        // user is sent Home with no message.
                        ServiceLocator.Current.GetInstance<MainViewModel>().IsSessionRequested = false;
                        ServiceLocator.Current.GetInstance<MainViewModel>().OnNavigateTo(NavigationType.Home);
                    }
                    else if (status == Dalteren.Common.Constants.QB_CONN_STATUS_OPEN)
                    {
                        // Host details are stored even when company details come back null, so
                        // QBInfo can be set while CurrentCompany is null.
                        _CurrentCompany = QBCompanyService.FetchCompanyDetails();
                        hostInfo = QBService.QBCompanyService.FetchHostDetails();

                        if (_CurrentCompany == null)
                        {
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                MessageBox.Show(Resources.NotAbleToConnectDesc);
                            }));
                        }
                        else
                            ServiceLocator
                                .Current
                                .GetInstance<MainViewModel>()
                                .NotifyUser(string.Format("Successfully Connected to {0}.", _CurrentCompany.CompanyName));
                        // Unlike the failure branches, a successful open leaves the current page
                        // in place.
                        ServiceLocator.Current.GetInstance<MainViewModel>().IsSessionRequested = false;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while opening or reading details is logged and handled like a
                    // failure, so the method returns null.
                    ServiceLocator.Current.GetInstance<MainViewModel>().IsSessionRequested = false;
                    ServiceLocator.Current.GetInstance<MainViewModel>().OnNavigateTo(NavigationType.Home);
                    Log.Error(ex);
                }
            StaticDataProvider.Instance.CurrentCompany = _CurrentCompany;
            StaticDataProvider.Instance.QBInfo = hostInfo;
            // Country becomes null when host details are missing.
            QBSessionManager.Country = hostInfo?.Country;
            return _CurrentCompany;

            
        }


        /// <summary>
        /// Queues the work on the UI thread after a default 100 ms delay.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void RunTaskInUIBackground(Action dowork) => 
            RunTaskInUIBackground(100, dowork);
        

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void RunTaskInUIBackground(int MilliSeconds, Action dowork)
        {
            // Elapsed is raised on a thread-pool thread. For example, RunTaskInUIBackground(500,
            // a) queues a on the dispatcher about 500 ms later, once.
            System.Timers.Timer timer = new System.Timers.Timer(MilliSeconds);
            timer.Elapsed += (sender, args) =>
            {
                // Stopping first keeps the timer from firing again, since AutoReset is true by
                // default.
                timer.Stop();
                Dispatcher dispatcher = System.Windows.Application.Current.Dispatcher;
                try
                {
                    // BeginInvoke only queues the delegate, so exceptions thrown by dowork itself
                    // surface on the UI thread, not in this catch.
                    dispatcher.BeginInvoke(dowork);
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
                // The timer is disposed inside its own handler, so each call creates and releases
                // its own one-shot timer.
                timer.Dispose();
            };
            timer.Start();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ShowAlert(string header, string content)
        {
            RadDesktopAlert alert = new RadDesktopAlert()
            {
                Header = header,
                Content = content,
                ShowDuration = 3000
            };
            manager.ShowAlert(alert, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ShowPopupAlert(string header, string content, Action action, ContentControl owner)
        {
            RadWindow win = new RadWindow();
            win.ResizeMode = ResizeMode.NoResize;
            win.Header = header;
            win.Owner = owner;
            // The control receives the window it is placed in.
            AlertControl control = new AlertControl(win);
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            control.TextContent = content;
            win.Content = control;
            // The callback runs after the window closes, however it is closed. A null action means
            // nothing runs.
            win.Closed += (a, b) =>
            {
                if (action != null)
                    action();
            };
            // ShowDialog blocks the caller until the window closes.
            win.ShowDialog();

        }

        /// <summary>
        /// Parents the popup to the main window, so it is centred over it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ShowPopupAlert(string header, string content, Action action = null) =>
            ShowPopupAlert(header, content, action, Application.Current.MainWindow);
        

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RadWindow ShowUserControl(UserControl control, object dataContext, string header)
        {
            RadWindow win = new RadWindow();
            win.ResizeMode = ResizeMode.NoResize;
            win.Owner = Application.Current.MainWindow;
            win.Header = header;
            // The data context is bound before the control is placed in the window.
            control.DataContext = dataContext;
            win.Content = control;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Show is non-modal and returns at once. The caller keeps the returned window to close
            // or track it.
            win.Show();
            return win;
        }
    }
}
