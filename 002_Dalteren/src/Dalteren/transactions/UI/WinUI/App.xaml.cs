/*
 * Starts the WPF application behind a splash screen and sets up error logging for the whole
 * process. OnStartup keeps the startup arguments, builds the view-model locator, shows the splash
 * screen, then registers handlers for dispatcher, app-domain and unobserved task exceptions. When
 * the splash screen starts closing, the main window opens only if subscription info is available,
 * and the first command-line argument, if any, goes to ExternalImport. Once the splash screen has
 * closed, the onboarding dialog appears if no onboarding email is stored. On exit the shared
 * session connection is closed and then the services are stopped.
 */
using System.Reflection;
using log4net.Config;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Models;
using System;
using GalaSoft.MvvmLight.Threading;
using Dalteren.transactions.UI.WinUI.Properties;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Messaging;
using System.ComponentModel;
using Dalteren.transactions.UI.WinUI.Manager;
using System.Threading.Tasks;
using QBService;
using System.Runtime.CompilerServices;

namespace Dalteren.transactions.UI.WinUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Assigned in OnStartup only after the splash screen is shown, so every handler below
        /// checks it for null before logging.
        /// </summary>
        private static SystemLogger LOG;
        /// <summary>
        /// Kept so that SplashScreen_Closing, which runs later, can still read the command-line
        /// arguments.
        /// </summary>
        private StartupEventArgs m_startupEventArgs;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnStartup(StartupEventArgs e)
        {
            m_startupEventArgs = e;
            // Only the construction matters here; the locator instance is not kept.
            RegisterIOCTypes();
            SplashScreen splashScreen = new SplashScreen();
            // Closing fires before Closed, so the main window is shown before the onboarding check
            // runs.
            splashScreen.Closing += new CancelEventHandler(SplashScreen_Closing);
            splashScreen.Closed += new EventHandler(SplashScreen_Closed);
            splashScreen.Show();
            base.OnStartup(e);
            LOG = SystemLogger.getLogger(typeof(App));
            // These handlers run alongside the crash-report handlers that SplashScreen adds on its
            // first tick.
            Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(Application_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>(Task_UnhandledException);


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SplashScreen_Closing(object sender, System.EventArgs e)
        {
            LicenseInfo subs = ServiceFactory.LicenseService.GetSubscriptionInfo();
            // With null subscription info no main window is created here.
            if (subs != null)
            {
                MainWindow mainW = new MainWindow();
                mainW.Show();
                mainW.Activate();
                mainW.Focus();
                // Only the first argument is used; any further arguments are ignored.
                if(m_startupEventArgs != null && m_startupEventArgs.Args != null && m_startupEventArgs.Args.Length > 0)
                    ExternalImport.ShowSuccessErrorDetails(m_startupEventArgs.Args[0]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SplashScreen_Closed(object sender, System.EventArgs e)
        {
            CheckEmailRegistration();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckEmailRegistration()
        {
            // The onboarding dialog runs only when the stored onboardingemailid setting is null or
            // empty; a stored value skips it.
            if (string.IsNullOrEmpty(ServiceFactory.SettingsService.GetProperty("onboardingemailid")))
            {
                new OnboardingViewModel().ShowDialog();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Logging failures are swallowed so the handler itself never throws while the process
            // is already failing.
            try
            {
                Console.Write(e);
                if (LOG != null) LOG.Error(e.ExceptionObject);
            }
            catch { }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Task_UnhandledException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Same pattern as the app-domain handler: a failure while logging is swallowed.
            try
            {
                Console.Write(e);
                if (LOG != null) LOG.Error(e.Exception);
            }
            catch { }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterIOCTypes()
        {
            ViewModelLocator locator = new ViewModelLocator();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(Dalteren.transactions.UI.WinUI.Properties.Resources.InternalErrorMessage);
            // Setting Handled marks the exception as dealt with, so the dispatcher keeps running
            // after the message box instead of ending the application.
            e.Handled = true;
            Console.Write(e.Exception.ToString());
            if(LOG != null) LOG.Error(e.Exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            QBSessionManager.CloseQBConnection();
            ServiceFactory.Stop();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnReportCrash(string fileGroup, string identifier, string exception)
        {
            // Stores the exception text as a binary file under the given group and identifier.
            ServiceFactory.FilePersistenceService.AddBinaryFile(fileGroup, identifier, exception);
        }
    }
}
