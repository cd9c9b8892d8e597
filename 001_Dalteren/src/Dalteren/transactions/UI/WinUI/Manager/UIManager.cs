/*
 * Keeps one accounting-session connection open and shows alerts and dialogs in the WPF app.
 * MakeCurrentConnectionAlive probes the session through FetchHostDetails and calls
 * StartQBConnection when the probe returns null or throws. StartQBConnection applies the user's
 * version and multi-user settings, opens the session and reads the returned status. It then stores
 * the company and host info in StaticDataProvider, where other code reads them. On failure it
 * clears MainViewModel's session request and navigates home. The remaining helpers run work on the
 * UI dispatcher after a timer delay, or build Telerik alert and window popups.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    using System.Runtime.CompilerServices;
    using System.Timers;
    using Telerik.Windows.Controls;

    using CommonServiceLocator;
    using QBService;
    using PRIVERIO = Dalteren.PRIVERIO;
    using Dalteren.Common;
    using Dalteren.transactions.UI.WinUI.Controls;
    using Dalteren.transactions.UI.WinUI.Models;
    using Dalteren.transactions.UI.WinUI.StaticData;
    using Dalteren.transactions.UI.WinUI.ViewModel;

    using Action = System.Action;

    public class UIManager
    {
        #region Fields

        /// <summary>
        /// One alert manager is held for the life of the process and reused by every ShowAlert
        /// call.
        /// </summary>
        private static RadDesktopAlertManager manager = new RadDesktopAlertManager();

        private static readonly SystemLogger Log = SystemLogger.getLogger(typeof(UIManager));

        #endregion

        #region Properties

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PRIVERIO.QBCompany MakeCurrentConnectionAlive()
        {
            try
            {
                // The host-details fetch acts as a liveness probe: a null result counts as a
                // dropped session and leads to a fresh connection.
                var company = QBCompanyService.FetchHostDetails();

                if (company == null)
                    return StartQBConnection();
            }
            catch (Exception)
            {
                // A probe that throws closes the existing session before a new one is opened.
                QBSessionManager.CloseQBConnection();
                return StartQBConnection();
            }
            // The probe succeeded, so the cached company is returned without a refetch; it is null
            // if the last StartQBConnection stored null.
            return StaticDataProvider.Instance.CurrentCompany;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PRIVERIO.QBCompany StartQBConnection(string companyFileName = null)
        {
            // company and info stay null unless the status is "success", yet both are written to
            // StaticDataProvider at the end, so a failed attempt clears the previously stored
            // company and host info.
            PRIVERIO.QBCompany company = null;
            PRIVERIO.HostInfo info = null;
            try
            {
                string status = string.Empty;

                // A failure while reading the user import setting is swallowed, so the connection
                // still goes ahead with whatever version the session manager already holds.
                try
                {
                    var userDetails = ImportService.Helper.ImportConstantHelper.GetUserImportSetting();
                    QBSessionManager.SetUserQbVersion(userDetails.UserVersion);
                }
                catch (Exception)
                {

                }

                bool multiuser;
                // The setting is applied only when it parses as a bool, such as "true" or "False";
                // a missing or unparsable value leaves MultiUserMode unchanged.
                if (bool.TryParse(ServiceFactory.SettingsService.GetProperty("multiuser"), out multiuser))
                {
                    QBSessionManager.MultiUserMode = multiuser;
                }

                if (companyFileName == null)
                    status = QBSessionManager.OpenQBConnection();
                else
                    status = QBSessionManager.OpenQBConnection(companyFileName);

                // Any status other than "success" or "busy" is treated as an error text and shown
                // as the popup body.
                if (status != "success" && status != "busy")
                {
                    ServiceLocator.Current.GetInstance<MainViewModel>().IsSessionRequested = false;
                    ServiceLocator.Current.GetInstance<MainViewModel>().OnNavigateTo(NavigationType.Home);
                    // Invoke is synchronous and ShowPopupAlert calls ShowDialog, so this thread
                    // waits until the user closes the modal popup.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        UIManager.ShowPopupAlert(Dalteren.transactions.UI.WinUI.Properties.Resources.NotAbleToConnectTitle, status, null);
                    }));
                }
                else if (status == "busy")
                {
                    // A "busy" status resets the view model and returns home without an alert, and
                    // the company stays null.
                    ServiceLocator.Current.GetInstance<MainViewModel>().IsSessionRequested = false;
                    ServiceLocator.Current.GetInstance<MainViewModel>().OnNavigateTo(NavigationType.Home);
                }
                else if(status=="success")
                {
                    company = QBCompanyService.FetchCompanyDetails();
                    info = QBCompanyService.FetchHostDetails();
                    if (company == null)
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            MessageBox.Show(Dalteren.transactions.UI.WinUI.Properties.Resources.NotAbleToConnectDesc);
                        }));
                    else
                    {
                        ServiceLocator.Current.GetInstance<MainViewModel>().NotifyUser(string.Format("Connected to {0}", company.CompanyName));
                        
                    }
                    ServiceLocator.Current.GetInstance<MainViewModel>().IsSessionRequested = false;
                }

            }
            catch (Exception exp)
            {
                // Any exception resets the view model in the same way as a failed open and is
                // logged, and the null company and info are then stored below.
                ServiceLocator.Current.GetInstance<MainViewModel>().IsSessionRequested = false;
                ServiceLocator.Current.GetInstance<MainViewModel>().OnNavigateTo(NavigationType.Home);
                Log.Error(exp);

            }
            StaticDataProvider.Instance.CurrentCompany = company;
            StaticDataProvider.Instance.QBInfo = info;
            // The null-conditional leaves Country null whenever no host details were fetched.
            QBSessionManager.Country = info?.Country;

            return company;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunTaskInUIBackground(Action dowork)
        {
            RunTaskInUIBackground(100, dowork);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunTaskInUIBackground(int MilliSeconds, Action dowork)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the work is posted to
            // the UI dispatcher instead of running here.
            Timer timer = new Timer(MilliSeconds);
            timer.Elapsed += (sender, args) =>
                {
                    // Stopping the timer first makes it fire once, because AutoReset is true by
                    // default.
                    timer.Stop();
                    var UIDispatcher = Application.Current.Dispatcher;
                    try
                    {
                        // BeginInvoke only queues dowork, so exceptions thrown inside dowork
                        // surface on the UI thread; this catch covers only the queuing call.
                        UIDispatcher.BeginInvoke(dowork);
                    }
                    catch (Exception exp)
                    {
                        Log.Error(exp);
                    }
                    timer.Dispose();
                };
            timer.Start();

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowAlert(string header, string content)
        {
            RadDesktopAlert alert = new RadDesktopAlert();
            alert.Header = header;
            alert.Content = content;
            // The duration is in milliseconds, so 3000 shows the alert for three seconds.
            alert.ShowDuration = 3000;
            manager.ShowAlert(alert, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowPopupAlert(string header, string content, Action action, ContentControl owner)
        {
            RadWindow window = new RadWindow();
            window.ResizeMode = ResizeMode.NoResize;
            window.Header = header;
            window.Owner = owner;
            AlertControl control = new AlertControl(window);
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            control.TextContent = content;
            window.Content = control;
            // The callback runs once the window closes, whichever way it is closed; a null action
            // is skipped.
            window.Closed += (a, b) => {
                                           if (action != null)
                                               action();
                                       };
            window.ShowDialog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowPopupAlert(string header, string content, Action action)
        {
            // The owner defaults to the main window, so the popup centres on it.
            ShowPopupAlert(header, content, action, Application.Current.MainWindow);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RadWindow ShowUserControl(UserControl control, object dataContext, string header)
        {
            RadWindow window = new RadWindow();
            window.ResizeMode = ResizeMode.NoResize;
            window.Owner = Application.Current.MainWindow;
            window.Header = header;
            control.DataContext = dataContext;
            window.Content = control;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Show is non-modal and returns at once; the returned window lets the caller close it
            // later.
            window.Show();
            return window;
        }
        #endregion
    }
}
