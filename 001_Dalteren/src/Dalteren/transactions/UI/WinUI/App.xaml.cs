/*
 * Starts the application: OnStartup registers view models, shows the splash screen and hooks
 * global exception handlers, and the splash screen's closing decides what comes next. On Closing a
 * main window opens only when a subscription record is found; on Closed the onboarding dialog
 * appears if no email is registered. Unhandled exceptions from the dispatcher, app domain and
 * tasks are logged through the shared static logger.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Dalteren.transactions.UI.WinUI;

public partial class App : global::System.Windows.Application
{
	private static Dalteren.Common.SystemLogger LOG;

	/// <summary>
	/// Kept so SplashScreen_Closing, which runs later, can read the command-line arguments.
	/// </summary>
	private StartupEventArgs m_startupEventArgs;

	[MethodImpl(MethodImplOptions.NoInlining /* Not from file */)]
	protected override void OnStartup(StartupEventArgs e)
	{
		m_startupEventArgs = e;
		RegisterIOCTypes();
		SplashScreen splashScreen = new SplashScreen();
		splashScreen.Closing += SplashScreen_Closing;
		splashScreen.Closed += SplashScreen_Closed;
		// Show does not block, and timer ticks come through the same dispatcher, so the logger and
		// handlers below are in place before any splash stage runs.
		splashScreen.Show();
		base.OnStartup(e);
		LOG = Dalteren.Common.SystemLogger.getLogger(typeof(App));
		global::System.Windows.Application.Current.DispatcherUnhandledException += Application_DispatcherUnhandledException;
		AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
		TaskScheduler.UnobservedTaskException += Task_UnhandledException;
	}

	[MethodImpl(MethodImplOptions.NoInlining /* Not from file */)]
	private void SplashScreen_Closing(object sender, EventArgs e)
	{
		// Closing fires before Closed, so the main window appears before the email check; with no
		// subscription record no main window opens.
		Dalteren.Common.LicenseInfo subscriptionInfo = Dalteren.Common.ServiceFactory.LicenseService.GetSubscriptionInfo();
		if (subscriptionInfo != null)
		{
			MainWindow mainWindow = new MainWindow();
			mainWindow.Show();
			mainWindow.Activate();
			mainWindow.Focus();
			if (m_startupEventArgs != null && m_startupEventArgs.Args != null && m_startupEventArgs.Args.Length != 0)
			{
				// Only the first argument is passed on; any others are ignored.
				Dalteren.transactions.UI.WinUI.Helpers.ExternalImport.ShowSuccessErrorDetails(m_startupEventArgs.Args[0]);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining /* Not from file */)]
	private void SplashScreen_Closed(object sender, EventArgs e)
	{
		CheckEmailRegistration();
	}

	[MethodImpl(MethodImplOptions.NoInlining /* Not from file */)]
	private void CheckEmailRegistration()
	{
		// A null or empty stored value counts as unregistered and opens onboarding as a modal
		// dialog.
		if (string.IsNullOrEmpty(Dalteren.Common.ServiceFactory.SettingsService.GetProperty("<registered-email-key>")))
		{
			Dalteren.transactions.UI.WinUI.ViewModel.OnboardingViewModel onboardingViewModel = new Dalteren.transactions.UI.WinUI.ViewModel.OnboardingViewModel();
			onboardingViewModel.ShowDialog();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining /* Not from file */)]
	private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
	{
		try
		{
			Console.Write(e);
			// Guarded so a missing logger cannot throw here; any failure while reporting is
			// swallowed by the empty catch.
			if (LOG != null)
			{
				LOG.Error(e.ExceptionObject);
			}
		}
		catch
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining /* Not from file */)]
	private static void Task_UnhandledException(object sender, UnobservedTaskExceptionEventArgs e)
	{
		try
		{
			Console.Write(e);
			if (LOG != null)
			{
				LOG.Error(e.Exception);
			}
		}
		catch
		{
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining /* Not from file */)]
	private void RegisterIOCTypes()
	{
		new Dalteren.transactions.UI.WinUI.ViewModel.ViewModelLocator();
	}

	[MethodImpl(MethodImplOptions.NoInlining /* Not from file */)]
	private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
	{
		MessageBox.Show(Dalteren.transactions.UI.WinUI.Properties.Resources.InternalErrorMessage);
		// Marking it handled keeps the application running after the user sees the generic error
		// message.
		e.Handled = true;
		Console.Write(e.Exception.ToString());
		if (LOG != null)
		{
			LOG.Error(e.Exception);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining /* Not from file */)]
	private void Application_Exit(object sender, ExitEventArgs e)
	{
		// Closes the QB session before the shared services stop.
		QBService.QBSessionManager.CloseQBConnection();
		Dalteren.Common.ServiceFactory.Stop();
	}

	[MethodImpl(MethodImplOptions.NoInlining /* Not from file */)]
	private void OnReportCrash(string fileGroup, string identifier, string exception)
	{
		// Hands the crash text to the file persistence service under the given group and
		// identifier.
		Dalteren.Common.ServiceFactory.FilePersistenceService.AddBinaryFile(fileGroup, identifier, exception);
	}
}
