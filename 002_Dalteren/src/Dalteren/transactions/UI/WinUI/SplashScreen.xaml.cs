/*
 * Shows a splash window while a one-second DispatcherTimer runs startup in three steps, one per
 * tick. Step 0 sets up the services and the crash-report hooks, step 1 loads static data and the
 * subscription info for the window's binding, and step 2 starts the license manager. The window
 * closes itself once the last step has run and the subscription info it holds is not null. Closing
 * it is what lets App open the main window.
 */
using Dalteren.Common;
using Dalteren.Parser;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.StaticData;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Dalteren.transactions.UI.WinUI
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Index of the next step; it advances only after a step succeeds, except for step 0.
        /// </summary>
        int counter;
        /// <summary>
        /// Index of the last step; closing is allowed only once counter has reached it.
        /// </summary>
        int maxCounter = 2;
        SystemLogger logger;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SplashScreen()
        {
            logger = SystemLogger.getLogger(typeof(SplashScreen));
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();
            // Ticks run on the UI thread, so the steps can set DataContext and close the window
            // directly.
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += DispatcherTimer_Tick;
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dispatcherTimer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DispatcherTimer_Tick(object sender, System.EventArgs e)
        {
            try
            {
                if (counter == 0)
                {
                    ServiceFactory.AppName = "Dalteren.Transactions";
                    ServiceFactory.AppId = "<APP_ID>";
                    ServiceFactory.APP_FOLDER = "Dalteren";
                    ServiceFactory.AppDomain = "http://importer.example/";

                    ServiceFactory.Init();
                    // A failure while wiring the crash-report handlers is ignored, so parser and
                    // hook setup still run.
                    try
                    {
                        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ServiceFactory.CrashReportService.CurrentDomain_UnhandledException);
                        TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>(ServiceFactory.CrashReportService.Task_UnhandledException);
                        Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(ServiceFactory.CrashReportService.Application_DispatcherUnhandledException);
                    }
                    catch (Exception)
                    {
                    }
                    
                    FileParserFactory.Init();
                    ExcelTransactionsHooksManager.Start();
                }
                else if (counter == 1)
                {
                    StaticDataProvider.Instance.Initialize();
                    // The subscription info stored here is what the close check below reads; it is
                    // fetched only at this step.
                    var splashModel = new SplashModel();
                    splashModel.LicenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
                    this.DataContext = splashModel;
                }
                else if (counter == 2)
                {
                    ExcelTransactionsLicenseManager.Init();
                }
                // Trace: the ticks with counter 0, 1 and 2 run the three steps, and on the third
                // tick counter equals maxCounter, so with non-null LicenseInfo the timer stops and
                // the window closes. If LicenseInfo was null, later ticks run no step and the
                // window stays open. A null DataContext casts to null and also blocks closing.
                if (counter >= maxCounter && ((SplashModel)this.DataContext) != null && ((SplashModel)this.DataContext).LicenseInfo != null)
                {
                    dispatcherTimer.Stop();
                    // Closing raises the Closing and Closed events that App handles to show the
                    // main window and the onboarding check.
                    this.Close();
                }
                counter++;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                if (logger != null) logger.Error(ex);
                // A failed step 0 is not rerun, so Init and the crash handlers run only once; a
                // later step that fails is retried on the next tick.
                if (counter == 0) counter++;
            }
        }
    }
}
