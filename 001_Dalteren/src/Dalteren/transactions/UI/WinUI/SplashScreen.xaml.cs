/*
 * Runs the application's startup work in stages on a one-second DispatcherTimer while the splash
 * window is visible, with counter choosing one stage per tick. Stage 0 configures and starts the
 * shared services and crash reporting, stage 1 loads static data and the license info that becomes
 * the DataContext, and stage 2 initializes the license manager. Closing the window hands control
 * to the Closing and Closed handlers that App attached.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Dalteren.transactions.UI.WinUI;

public partial class SplashScreen : Window
{
	private DispatcherTimer dispatcherTimer;

	private int counter;

	/// <summary>
	/// With maxCounter 2, a clean run closes on the third tick (counter 0, 1, then 2), about three
	/// seconds after Loaded, provided the license info is not null.
	/// </summary>
	private int maxCounter;

	private Dalteren.Common.SystemLogger logger;

	public SplashScreen()
	{
		maxCounter = 2;
		logger = Dalteren.Common.SystemLogger.getLogger(typeof(SplashScreen));
		InitializeComponent();
	}

	[MethodImpl(MethodImplOptions.NoInlining /* Not from file */)]
	private void Window_Loaded(object sender, RoutedEventArgs e)
	{
		Activate();
		dispatcherTimer = new DispatcherTimer();
		dispatcherTimer.Tick += DispatcherTimer_Tick;
		dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
		dispatcherTimer.Start();
	}

	[MethodImpl(MethodImplOptions.NoInlining /* Not from file */)]
	private void DispatcherTimer_Tick(object sender, EventArgs e)
	{
		try
		{
			if (counter == 0)
			{
				Dalteren.Common.ServiceFactory.AppName = "<app-name>";
				Dalteren.Common.ServiceFactory.AppId = "<app-id>";
				Dalteren.Common.ServiceFactory.APP_FOLDER = "<app-folder>";
				Dalteren.Common.ServiceFactory.AppDomain = "<app-domain>";
				Dalteren.Common.ServiceFactory.Init();
				try
				{
					AppDomain.CurrentDomain.UnhandledException += Dalteren.Common.ServiceFactory.CrashReportService.CurrentDomain_UnhandledException;
					TaskScheduler.UnobservedTaskException += Dalteren.Common.ServiceFactory.CrashReportService.Task_UnhandledException;
					// A failure while attaching crash handlers is swallowed so the parser factory
					// and hooks manager still start.
					global::System.Windows.Application.Current.DispatcherUnhandledException += Dalteren.Common.ServiceFactory.CrashReportService.Application_DispatcherUnhandledException;
				}
				catch (Exception)
				{
				}
				Dalteren.Parser.FileParserFactory.Init();
				Dalteren.transactions.UI.WinUI.Manager.ExcelTransactionsHooksManager.Start();
			}
			if (counter == 1)
			{
				Dalteren.transactions.UI.WinUI.StaticData.StaticDataProvider.Instance.Initialize();
				Dalteren.transactions.UI.WinUI.ViewModel.SplashModel splashModel = new Dalteren.transactions.UI.WinUI.ViewModel.SplashModel();
				splashModel.LicenseInfo = Dalteren.Common.ServiceFactory.LicenseService.GetSubscriptionInfo();
				DataContext = splashModel;
			}
			if (counter == 2)
			{
				Dalteren.transactions.UI.WinUI.Manager.ExcelTransactionsLicenseManager.Init();
			}
			// With null license info the window stays open: counter keeps rising past 2, no stage
			// matches, and stage 1 is not rerun to fetch it again.
			if (counter >= maxCounter && base.DataContext != null && ((Dalteren.transactions.UI.WinUI.ViewModel.SplashModel)base.DataContext).LicenseInfo != null)
			{
				dispatcherTimer.Stop();
				Close();
			}
			// Incremented here only when no exception is thrown, so a failing stage after stage 0
			// is retried on the next tick.
			counter++;
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex);
			if (logger != null)
			{
				logger.Error(ex);
			}
			// A failed stage 0 is not rerun, so Init and the crash handlers run only once.
			if (counter == 0)
			{
				counter++;
			}
		}
	}
}
