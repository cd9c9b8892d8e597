/*
 * Drives the main window: it holds the page view model on screen, swaps it when navigation is
 * requested, and keeps the window title, busy state, flash alert and window-state buttons in step.
 * OnNavigateTo is the single dispatcher. Page destinations (those IsPage accepts) first pass
 * guards that refuse to leave an import or delete page while its job is still running, then clean
 * up the old page before a new view model is assigned; other destinations open dialogs, start
 * processes or change settings and leave the page alone. The constructor wires the commands,
 * subscribes to messenger messages for page changes, text alerts and authorization changes, and
 * hooks schedule alerts from the import and export executors. currentPageType and
 * m_previousNavigationType are updated together by navigation and ShowFilteredHistory, so the
 * title and the same-page check follow the page on screen.
 */
using PRIVERIO.Job;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Microsoft.Win32;
using NLog;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.ExternalStore.Executor;
using DalteRen.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.EventArgs;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.StaticData;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Dalteren.Mapping;
using QBService;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Helpers;
using Constants = Dalteren.transactions.UI.WinUI.Helpers.Constants;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class MainViewModel : ViewModelBaseEx
    {
        #region Private Fields

        /// <summary>
        /// The page bound to the content area. It is replaced only for page destinations, and
        /// Cleanup is called on the old value first.
        /// </summary>
        private ViewModelBaseEx selectedViewModel;
        private ApplicationFooterViewModel m_applicationFooterViewModel;
        /// <summary>
        /// Supplies the middle part of the title built by SetAppTitle, as the enum member name. It
        /// is not changed when a license check refuses a page.
        /// </summary>
        private PageType currentPageType = PageType.Home;
        private bool isBusy;
        private bool isSessionRequested;
        private string appTitle;
        /// <summary>
        /// Shows the desktop alerts raised by OnMappingAlerted for schedule notifications from the
        /// import and export executors.
        /// </summary>
        private RadDesktopAlertManager m_manager;
        /// <summary>
        /// Restore starts hidden and maximize starts visible. Visible is the default value of
        /// Visibility, so m_maximizeVisibility needs no initializer.
        /// </summary>
        private Visibility m_restoreVisibility = Visibility.Collapsed;
        private Visibility m_maximizeVisibility;
        private string m_splashAlertText;
        /// <summary>
        /// NotifyUser toggles this from Collapsed to Visible so that bound animations restart.
        /// </summary>
        private Visibility m_flashControlVisibility = Visibility.Collapsed;

        /// <summary>
        /// Review and backup entries stay hidden unless the constructor finds a trial license or a
        /// backup-capable setting.
        /// </summary>
        private Visibility m_reviewVisibility = Visibility.Collapsed;
        private Visibility m_backupVisibility = Visibility.Collapsed;

        /// <summary>
        /// Holds the last destination that got past the guards, including dialog and link
        /// destinations, not only pages. For example, after Home then About, a new Home request
        /// differs from About and is carried out.
        /// </summary>
        private NavigationType m_previousNavigationType;
        /// <summary>
        /// Mirrored into ImportActionExecutor.Instance by the DebugEnabled setter.
        /// </summary>
        private bool m_debugEnabled;
        /// <summary>
        /// Set from the stored update setting in LoadPageData and changed by DisableUdpateChecks.
        /// </summary>
        private bool disableUpdate;

        #endregion

        #region Public Constructor
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MainViewModel()
        {
            // The footer model must exist before the first navigation, because license messages
            // are sent to it later.
            m_applicationFooterViewModel = new ApplicationFooterViewModel();
            m_manager = new RadDesktopAlertManager();
            // Setting None before the first navigation means the initial Home request cannot match
            // the previous destination, so it is not ignored.
            m_previousNavigationType = NavigationType.None;
            // Runs before the commands are assigned. SelectedViewModel is still null, so no
            // Cleanup runs, and a HomePageViewModel and the first title are set.
            OnNavigateTo(NavigationType.Home);
            NavigationCommand = new RelayCommand<NavigationType>(OnNavigateTo);
            MinimizeCommand = new RelayCommand(OnMinimize);
            RestoreWindowCommand = new RelayCommand(OnRestoreWindow);
            MaximizeWindowCommand = new RelayCommand(OnMaximizeWindow);
            CloseWindowCommand = new RelayCommand(OnCloseWindow);
            BrowseCommand = new RelayCommand(OnBrowseCommand);
            FullScreenModeCommand = new RelayCommand<bool>(OnFullScreenModeCommand);

            // The license is read once here, so the review entry reflects the status at start-up.
            // Only Trial makes it visible.
            var license = ServiceFactory.LicenseService.GetSubscriptionInfo();           
            var status = license.Status;
            if (status == LicenseStatus.Trial)
                ReviewVisibility = System.Windows.Visibility.Visible;
            else
                ReviewVisibility = System.Windows.Visibility.Collapsed;

            // The stored value is lowercased before the comparison. A missing value (null) leaves
            // the backup entry collapsed.
            string backupCapable = ServiceFactory.SettingsService.GetProperty(Constants.BackUpCapableKey);
            if (backupCapable != null && backupCapable.ToLower() == Constants.StatusTrue)
                BackupVisibility = System.Windows.Visibility.Visible;

            // Maps page messages from other view models onto navigation. History is routed to
            // ImportHistory, and PageType values other than these five are ignored.
            Messenger.Default.Register<Models.PageType>(this, message =>
            {
                if (message == PageType.Import)
                    OnNavigateTo(NavigationType.Import);

                if (message == PageType.Export)
                    OnNavigateTo(NavigationType.Export);

                if (message == PageType.Delete)
                    OnNavigateTo(NavigationType.Delete);

                if (message == PageType.History)
                    OnNavigateTo(NavigationType.ImportHistory);

                if (message == PageType.Home)
                    OnNavigateTo(NavigationType.Home);
            });
            // Reading settings and the delayed update check run in the background, so the
            // constructor does not block on them.
            LoadPageData();

            //Messages  
            MessengerInstance.Register<string>(this, OnShowMessage);

            // Any bool message is treated as an authorization change, whatever its value.
            MessengerInstance.Register<bool>(this, OnAuthorizationStatusChanged);

            // Both executors share one handler. Each alert carries its text and a busy flag.
            ExportActionExecutor.Instance.ScheduleAlerted += OnMappingAlerted;
            ImportActionExecutor.Instance.ScheduleAlerted += OnMappingAlerted;

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoadPageData()
        {
            // Runs off the UI thread. The flag is only ever set to true here, so a missing or
            // other stored value keeps the default false.
            AsyncManager.RunTaskBackground(() =>
            {
                // Check automatic checking for update settings.
                string updateValue = ServiceFactory.SettingsService.GetProperty(Constants.AlwaysEnableCheckForUpdate);
                if (updateValue != null && updateValue == Constants.StatusTrue)
                    DisableUpdate = true;

                // The DisableUpdate setter raises no change notification, so bindings are told
                // here after the stored value is applied.
                RaisePropertyChanged(() => DisableUpdate);
                ExcelTransactionsUpdateManager.DelayedCheck();
            });
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnBrowseCommand()
        {
            // The busy flag covers the dialog and the license handling, and it is cleared after
            // every branch, including a cancelled dialog.
            SetBusy(true);
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.ShowReadOnly = true;
            openFileDialog.Filter = Constants.XMLFilter;
            openFileDialog.FilterIndex = 0;
            openFileDialog.Multiselect = false;
            var result = openFileDialog.ShowDialog();
            if (result == true && openFileDialog.FileNames.Count() > 0)
            {
                // A failed write skips validation and the footer update, and only shows the
                // invalid-file alert.
                if (ServiceFactory.LicenseService.WriteLicense(openFileDialog.FileName))
                {
                    // Validation runs before the subscription is read, so the status reflects the
                    // file just written.
                    ServiceFactory.LicenseService.ValidateLicense();

                    LicenseInfo subscription = ServiceFactory.LicenseService.GetSubscriptionInfo();
                    if (subscription.Status != LicenseStatus.InvalidLicense)
                    {
                        // The footer receives the new subscription in both outcomes, so it shows
                        // the invalid status too. The second type argument limits delivery to
                        // ApplicationFooterViewModel recipients.
                        MessengerInstance.Send<LicenseInfo, ApplicationFooterViewModel>(subscription);
                        UIManager.ShowPopupAlert(Resources.Status, Resources.Licence_Uploaded_Successfully);
                    }
                    else
                    {
                        MessengerInstance.Send<LicenseInfo, ApplicationFooterViewModel>(subscription);
                        UIManager.ShowPopupAlert(Resources.Status, Resources.Invalid_Licence_File);
                    }
                }
                else
                    UIManager.ShowPopupAlert(Resources.Status, Resources.Invalid_Licence_File);
            }
            SetBusy(false);
        }

        public bool DebugEnabled
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_debugEnabled; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_debugEnabled = value;
                // Pushes the flag into the shared import executor, so debugging applies to jobs
                // run outside this view model.
                ImportActionExecutor.Instance.DebugEnabled = m_debugEnabled;
            }
        }

        public bool DisableUpdate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return disableUpdate; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { disableUpdate = value; }
        }

        public ICommand BrowseCommand { get; private set; }
        public ICommand FullScreenModeCommand { get; private set; }

        public NavigationType PreviousNavigationType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_previousNavigationType; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { Set(() => PreviousNavigationType, ref m_previousNavigationType, value); }
        }

        public ViewModelBaseEx SelectedViewModel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return selectedViewModel; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { Set(() => SelectedViewModel, ref selectedViewModel, value); }
        }

        public ApplicationFooterViewModel ApplicationFooterViewModel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_applicationFooterViewModel; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { Set(() => ApplicationFooterViewModel, ref m_applicationFooterViewModel, value); }
        }

        public string SplashAlertText
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_splashAlertText; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { Set(() => SplashAlertText, ref m_splashAlertText, value); }
        }

        public Visibility FlashControlVisibility
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_flashControlVisibility; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { Set(() => FlashControlVisibility, ref m_flashControlVisibility, value); }
        }

        public Visibility ReviewVisibility
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_reviewVisibility; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { Set(() => ReviewVisibility, ref m_reviewVisibility, value); }
        }

        public Visibility BackupVisibility
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_backupVisibility; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { Set(() => BackupVisibility, ref m_backupVisibility, value); }
        }
        #endregion Public Constructor

        #region Public Properties

        public ICommand NavigationCommand { get; private set; }

        public ICommand MinimizeCommand { get; private set; }

        public ICommand RestoreWindowCommand { get; private set; }

        public ICommand MaximizeWindowCommand { get; private set; }

        public ICommand CloseWindowCommand { get; private set; }

        public bool IsBusy
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return isBusy; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { Set(() => IsBusy, ref isBusy, value); }
        }


        public bool IsSessionRequested
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return isSessionRequested; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { Set(() => IsSessionRequested, ref isSessionRequested, value); }
        }

        public string AppTitle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return appTitle; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { Set(() => AppTitle, ref appTitle, value); }
        }


        public Visibility MaximizeVisibility
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_maximizeVisibility; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { Set(() => MaximizeVisibility, ref m_maximizeVisibility, value); }
        }


        public Visibility RestoreVisibility
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return m_restoreVisibility; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { Set(() => RestoreVisibility, ref m_restoreVisibility, value); }
        }

        #endregion

        #region Public Methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnNavigateTo(NavigationType navigationType)
        {
            // Guards and Cleanup apply only to the ten page destinations. Dialogs, links and
            // settings actions leave the current page running.
            if (IsPage(navigationType))
            {
                // Ignore the request if user is trying to request same page.
                if (navigationType == m_previousNavigationType && navigationType != NavigationType.Import)
                    return;

                // A job counts as running while TotalCount exceeds ProcessedCount. For example,
                // with 40 of 100 rows processed, any page change is refused with an alert, and
                // neither the page nor m_previousNavigationType changes.
                if (SelectedViewModel is ImportViewModel)
                {
                    var model = SelectedViewModel as ImportViewModel;
                    var job = model.FileImportGridManager.Job;
                    if (job != null && job.TotalCount > job.ProcessedCount)
                    {
                        UIManager.ShowPopupAlert(Resources.Processing, Resources.ProcessingYourRequest);
                        return;
                    }

                    // Import is exempt from the same-page check, so asking for it again resets the
                    // current import model to page 0 and clears it before it is cleaned up and
                    // replaced.
                    if (navigationType == NavigationType.Import)
                    {
                        model.CurrentPage = 0;
                        model.Clear(); // Reset current model.
                    }
                }
                else if (SelectedViewModel is DeleteViewModel)
                {
                    // Same running-job guard for the delete page, using the job held directly on
                    // DeleteViewModel.
                    var job = (SelectedViewModel as DeleteViewModel).Job;
                    if (job != null && job.TotalCount > job.ProcessedCount)
                    {
                        UIManager.ShowPopupAlert(Resources.Processing, Resources.ProcessingYourRequest);
                        return;
                    }
                }
            }

            // Cleanup runs only for page destinations that get past the guards; dialog-only and
            // link destinations leave SelectedViewModel in place and in use.
            if (SelectedViewModel != null && IsPage(navigationType))
                SelectedViewModel.Cleanup();

            // Home is the only page created with no license check and no session request.
            if (navigationType == NavigationType.Home)
            {
                currentPageType = PageType.Home;
                SelectedViewModel = new HomePageViewModel();
            }
            else if (navigationType == NavigationType.Import)
            {
                // When CheckLicense fails, no page is created and currentPageType keeps its old
                // value, but the title is still rebuilt and Import is still recorded as the
                // previous destination below.
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT))
                {
                    currentPageType = PageType.Import;
                    // The session is requested before the page is created.
                    // OnConnectSessionCompleted rebuilds the title, which includes
                    // StaticDataProvider's current company when one is set.
                    RequestSessionWindow(true, OnConnectSessionCompleted);
                    SelectedViewModel = new ImportViewModel();
                }
            }
            else if (navigationType == NavigationType.ImportSettings)
            {
                // Dialog destinations skip Cleanup and leave SelectedViewModel as it was, so the
                // page behind the dialog keeps its state.
                new ImportSettingsViewModel().ShowDialog();
            }
            else if (navigationType == NavigationType.NetworkSettings)
            {
                new NetworkSettingsViewModel().ShowDialog();
            }
            else if (navigationType == NavigationType.PDFToExcel)
            {
                new PDFToExcelViewModel().ShowDialog();
            }
            else if (navigationType == NavigationType.ImageToExcel)
            {
                new ImageToExcelViewModel().ShowDialog();
            }
            else if (navigationType == NavigationType.ExportMappings)
            {
                // A session is requested before mappings are exported. Import of mappings requests
                // none.
                RequestSessionWindow(true);
                OnExportMapping();
            }
            else if (navigationType == NavigationType.ImportMappings)
            {
                OnImportMapping();
            }
            else if (navigationType == NavigationType.DownloadSettings)
            {
                RequestSessionWindow(true);
                OnDownloadSettings();
            }
            else if (navigationType == NavigationType.UploadSettings)
            {
                OnUploadSettings();
            }
            else if (navigationType == NavigationType.Guide)
            {
                // The support address comes from resources and is opened by the shell.
                Process.Start(new ProcessStartInfo(Resources.SupportWebsite));
            }
            else if (navigationType == NavigationType.TakeScreenshot)
            {
                // A null payload is sent; the ScreenShotArgs message type alone is the signal to
                // subscribers.
                Messenger.Default.Send<ScreenShotArgs>(null);
            }
            else if (navigationType == NavigationType.ImportHistory)
            {
                // currentPageType changes at once, so the title set at the end of this method
                // already says History while the page is still being built.
                currentPageType = PageType.History;
                IsBusy = true;

                // The history page is created after a 200 ms delay on the UI thread, and the busy
                // flag covers that gap.
                RunTaskInUIBackground(200, () =>
                {
                    SelectedViewModel = new HistoryViewModel();
                    IsBusy = false;
                });
            }
            else if (navigationType == NavigationType.About)
            {
                new AboutViewModel().ShowDialog();
            }
            else if (navigationType == NavigationType.SendReport)
            {
                IsBusy = true;

                // SendReport is not a page, so SelectedViewModel is still the page on screen and
                // its job can be attached to the report.
                RunTaskInUIBackground(200, () =>
                {
                    string jobtype = null;
                    string jobId = null;
                    var deleteModel = SelectedViewModel as DeleteViewModel;

                    // Delete takes precedence over import. On any other page both job type and job
                    // id stay null, and a page with no job gives a null id through ?..
                    if (deleteModel != null)
                    {
                        jobtype = JobType.DELETE.ToString();
                        jobId = deleteModel.Job?.JobId;
                    }
                    else
                    {
                        var importerModel = SelectedViewModel as ImportViewModel;
                        if (importerModel != null)
                        {
                            jobtype = JobType.IMPORT.ToString();
                            jobId = importerModel.FileImportGridManager.Job?.JobId;
                        }
                    }
                    var model = new SendErrorReportViewModel(jobtype, jobId);
                    IsBusy = false;
                    model.ShowDialog();
                });
            }
            else if (navigationType == NavigationType.Export)
            {
                // The license limit alert runs after the export page is selected, so it appears
                // over the new page.
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.EXPORT))
                {
                    RequestSessionWindow(true, () => SetAppTitle());
                    currentPageType = PageType.Export;
                    SelectedViewModel = new ExportViewModel(Resources.Export);
                    ExcelTransactionsLicenseManager.AlertLicenseLimit(JobType.EXPORT);
                }
            }
            else if (navigationType == NavigationType.ExportScheduleList)
            {
                // The schedule list and the automation page check the license but request no
                // session.
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.EXPORT))
                {
                    currentPageType = PageType.ExportScheduleList;
                    SelectedViewModel = new ScheduleListViewModel();
                }
            }
            else if (navigationType == NavigationType.ImportAutomation)
            {
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT))
                {
                    currentPageType = PageType.ImportAutomation;
                    SelectedViewModel = new ImportAutomationViewModel();
                }
            }
            else if (navigationType == NavigationType.Delete)
            {
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.DELETE))
                {
                    RequestSessionWindow(true, () => SetAppTitle());
                    currentPageType = PageType.Delete;
                    SelectedViewModel = new DeleteViewModel();
                    ExcelTransactionsLicenseManager.AlertLicenseLimit(JobType.DELETE);
                }
            }
            else if (navigationType == NavigationType.CheckForUpdate)
            {
                // The sync message and busy flag stay set until the background check reports back
                // through the UI thread in either branch.
                SyncMessage = Resources.CheckingForUpdate;
                IsBusy = true;
                AsyncManager.RunTaskBackground(() =>
                {
                    var info = ServiceFactory.AppUpdateService.CheckNow();
                    // A non-null upgradeEdition means a newer version was found. Anything else,
                    // including a null result, is shown as no new version.
                    if ((info != null) && (info.upgradeEdition != null))
                    {
                        // Disable automatic checking. this will be resumed on application restart.
                        ExcelTransactionsUpdateManager.DisableAutoCheck();
                        RunTaskInUIBackground(() =>
                        {
                            var model = new CheckForUpdateViewModel(info);
                            IsBusy = false;
                            SyncMessage = String.Empty;
                            model.ShowDialog();
                        });
                    }
                    else
                    {
                        RunTaskInUIBackground(() =>
                        {
                            IsBusy = false;
                            SyncMessage = String.Empty;
                            UIManager.ShowPopupAlert(
                            Resources.NoNewVersion,
                            Resources.NoNewVersionMessage);
                        });
                    }
                });
            }
            else if (navigationType == NavigationType.IncreaseFont)
            {
                // The font grows in steps of 2 up to 20, so 18 becomes 20 and further requests are
                // ignored. DecreaseFont stops at 8 in the same way.
                if (ApplicationViewModel.Instance.BaseFont < 20)
                    ApplicationViewModel.Instance.BaseFont += 2;
            }
            else if (navigationType == NavigationType.DecreaseFont)
            {
                if (ApplicationViewModel.Instance.BaseFont > 8)
                    ApplicationViewModel.Instance.BaseFont -= 2;
            }
            else if (navigationType == NavigationType.BuyNow)
            {
                Process.Start(new ProcessStartInfo(Resources.BuyURL));
            }
            else if (navigationType == NavigationType.Screensharing)
            {
                Process.Start(new ProcessStartInfo(Resources.ScreensharingUrl));
            }
            else if (navigationType == NavigationType.SampleTemplate)
            {
                // The sample template folder is built from the installation path with a backslash
                // separator and opened by the shell.
                Process.Start(new ProcessStartInfo(ServiceFactory.InstallationPath + @"\" + Resources.SampleTemplatesPath));
            }
            else if (navigationType == NavigationType.Renew)
            {
                // Renew opens the same address as BuyNow.
                Process.Start(new ProcessStartInfo(Resources.BuyURL));
            }
            else if (navigationType == NavigationType.Register)
            {
                new RegistrationModel().ShowDialog();
            }
            else if (navigationType == NavigationType.UploadLicense)
            {
                // Reuses the license upload flow, including its busy flag and footer update.
                OnBrowseCommand();
            }
            else if (navigationType == NavigationType.Exit)
            {
                OnCloseWindow();
            }
            else if (navigationType == NavigationType.FTP)
            {
                new FTPSettingsViewModel().ShowDialog();
            }
            else if (navigationType == NavigationType.GoogleDrive)
            {
                new GoogleDriveSettingsViewModel().ShowDialog();
            }
            else if (navigationType == NavigationType.Email)
            {
                new EmailViewModel().ShowDialog();
            }
            else if (navigationType == NavigationType.ConnectToQuickBooks)
            {
                // The existing connection is closed before a new session is requested, both off
                // the UI thread. The title is rebuilt when the session completes.
                AsyncManager.RunTaskBackground(() =>
                {
                    QBSessionManager.CloseQBConnection();
                    RequestSessionWindow(true, () => SetAppTitle());
                });
            }
            else if (navigationType == NavigationType.BrowseCompanyFile)
            {
                var openFileDialog = new OpenFileDialog();
                openFileDialog.RestoreDirectory = true;
                openFileDialog.ShowReadOnly = true;
                openFileDialog.Filter = Constants.QBOnlyFilter;
                openFileDialog.FilterIndex = 0;
                // ValidateNames is off, so the dialog does not check the chosen file name.
                openFileDialog.ValidateNames = false;
                openFileDialog.Multiselect = false;
                var result = openFileDialog.ShowDialog();
                if (result == true && openFileDialog.FileNames.Count() > 0)
                {
                    // The lambda captures the dialog and passes its FileName as the file to open
                    // for the new session.
                    AsyncManager.RunTaskBackground(() =>
                   {
                       QBSessionManager.CloseQBConnection();
                       RequestSessionWindow(true, () => SetAppTitle(), openFileDialog.FileName);
                   });
                }
            }
            else if (navigationType == NavigationType.DisconnectCurrentCompany)
            {
                // The nested Home navigation records Home, but the outer call then records
                // DisconnectCurrentCompany, so a later Home request is not ignored as a repeat.
                QBSessionManager.CloseQBConnection();
                StaticDataProvider.Instance.CurrentCompany = null;
                OnNavigateTo(NavigationType.Home);
            }
            else if (navigationType == NavigationType.Review)
            {
                ReviewHelper.ShowReview(true);
            }
            else if (navigationType == NavigationType.MigrationDesktop)
            {
                // Migration requires both an import and an export license.
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT) &&
                    ExcelTransactionsLicenseManager.CheckLicense(JobType.EXPORT))
                {
                    currentPageType = PageType.Migration;
                    SelectedViewModel = new MigrationViewModel();
                }
            }
            else if (navigationType == NavigationType.Backup)
            {
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.EXPORT))
                {
                    currentPageType = PageType.Backup;
                    SelectedViewModel = new BackupViewModel();
                }
            }
            else if (navigationType == NavigationType.UPSStore)
            {
                // Requests a session and shows the UPSStore page with no license check.
                RequestSessionWindow(true, () => SetAppTitle());
                currentPageType = PageType.UPSStore;
                SelectedViewModel = new UPSStoreViewModel();
            }

            // The title is rebuilt for every destination that got past the guards, even when the
            // page did not change.
            SetAppTitle();

            // Not reached when a running-job guard or the same-page check returned early.
            m_previousNavigationType = navigationType;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool IsPage(NavigationType navigationType)
        {
            // Exactly ten destinations count as pages. Only these are checked against the previous
            // destination and the running-job guards, and only these trigger Cleanup.
            switch (navigationType)
            {
                case NavigationType.Home:
                case NavigationType.Import:
                case NavigationType.ExportScheduleList:
                case NavigationType.ImportAutomation:
                case NavigationType.Export:
                case NavigationType.Delete:
                case NavigationType.ImportHistory:
                case NavigationType.MigrationDesktop:
                case NavigationType.Backup:
                case NavigationType.UPSStore:
                    return true;
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool IsToSetCompanyName(NavigationType navigationType)
        {
            // Returns true only for Import, Export and Delete.
            switch (navigationType)
            {
                case NavigationType.Import:
                case NavigationType.Export:                
                case NavigationType.Delete:
                    return true;
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetAppTitle(string enitityName = null)
        {
            // The company segment is added only when a company is set. With product name P, page
            // Export and company C, the title is "P - Export | C"; with no company it is "P -
            // Export".
            AppTitle = String.Format(StaticDataProvider.Instance.CurrentCompany != null ? "{0} - {1} | {2}" : "{0} - {1}",
                Resources.ProductName, currentPageType.ToString(), StaticDataProvider.Instance.CurrentCompany?.CompanyName);
            // An entity name is appended after the rest, so with entity E the first example
            // becomes "P - Export | C - E".
            if (enitityName != null)
                AppTitle = String.Format("{0} - {1}", AppTitle, enitityName);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowFilteredHistory(DateTime date)
        {
            // Bypasses OnNavigateTo, so there are no running-job guards and no Cleanup. The new
            // HistoryViewModel receives the date as its filter.
            currentPageType = PageType.History;
            IsBusy = true;

            RunTaskInUIBackground(200, () =>
            {
                SelectedViewModel = new HistoryViewModel(date);
                IsBusy = false;
            });
            SetAppTitle();
            // Recording ImportHistory makes a following ImportHistory navigation match the
            // previous destination, so it is ignored and the filtered view stays.
            m_previousNavigationType = NavigationType.ImportHistory;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void EnableDebugging(bool enabled)
        {
            NotifyUser(Resources.PreferenceUpdated);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void EnableMutiUserMode(bool enabled)
        {
            // The choice is persisted as StatusTrue or StatusFalse, and the notice follows.
            if (enabled)
                ServiceFactory.SettingsService.SetProperty(Constants.AlwaysEnableMultiUserMode, Constants.StatusTrue);
            else
                ServiceFactory.SettingsService.SetProperty(Constants.AlwaysEnableMultiUserMode, Constants.StatusFalse);
            NotifyUser(Resources.PreferenceUpdated);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DisableUdpateChecks(bool disable)
        {
            // Updates both the in-memory flag and the stored setting. LoadPageData reads the
            // stored value on the next start.
            if (disable)
            {
                DisableUpdate = true;
                ServiceFactory.SettingsService.SetProperty(Constants.AlwaysEnableCheckForUpdate, Constants.StatusTrue);
            }
            else
            {
                DisableUpdate = false;
                ServiceFactory.SettingsService.SetProperty(Constants.AlwaysEnableCheckForUpdate, Constants.StatusFalse);
            }

            NotifyUser(Resources.PreferenceUpdated);
        }

        #endregion

        #region Private Methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnExportMapping()
        {
            // The export runs synchronously, and the success alert follows once it returns.
            MappingManager.Instance.ExportMappings();
            UIManager.ShowPopupAlert(Resources.Success, Resources.ExportMappingSuccess);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnImportMapping()
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Filter = Constants.ZIPFilter;
            openFileDialog.FilterIndex = 0;
            openFileDialog.Multiselect = false;
            var result = openFileDialog.ShowDialog();
            // A cancelled dialog or an empty selection skips the import and the alert.
            if (result == true && openFileDialog.FileNames != null && openFileDialog.FileNames.Length > 0)
            {
                MappingService.ImportrMappings(openFileDialog.FileName);
                UIManager.ShowPopupAlert(Resources.Success, Resources.ImportMappingSuccess);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDownloadSettings()
        {
            var saveFileDialog = new SaveFileDialog();
            // The save dialog suggests a default archive name and extension. Cancelling leaves the
            // configuration unchanged.
            saveFileDialog.FileName = Constants.SettingsArchiveName;
            saveFileDialog.DefaultExt = Constants.ZIPExt;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.Filter = Constants.ZIPFilter;
            var result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                // Zips the user configuration location into the chosen file.
                ServiceFactory.FilePersistenceService.ZipFiles(Constants.UserConfiguration, saveFileDialog.FileName);
                UIManager.ShowPopupAlert(Resources.Success, Resources.SettingsDownloaded);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnUploadSettings()
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Filter = Constants.ZIPFilter;
            openFileDialog.FilterIndex = 0;
            openFileDialog.Multiselect = false;
            var result = openFileDialog.ShowDialog();
            if (result == true && openFileDialog.FileNames != null && openFileDialog.FileNames.Length > 0)
            {
                // Unpacks the chosen archive into the user configuration location, and the success
                // alert follows once the call returns.
                ServiceFactory.FilePersistenceService.UnZipFiles(Constants.UserConfiguration, openFileDialog.FileName, true);
                UIManager.ShowPopupAlert(Resources.Success, Resources.SettingsUploaded);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMinimize()
        {
            // Minimizing leaves the maximize and restore button states unchanged.
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnRestoreWindow()
        {
            Application.Current.MainWindow.WindowState = WindowState.Normal;
            // Restore and maximize swap visibility, so the window chrome shows only the button
            // that applies to the current state.
            MaximizeVisibility = Visibility.Visible;
            RestoreVisibility = Visibility.Collapsed;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMaximizeWindow()
        {
            Application.Current.MainWindow.WindowState = WindowState.Maximized;
            MaximizeVisibility = Visibility.Collapsed;
            RestoreVisibility = Visibility.Visible;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnFullScreenModeCommand(bool isFullScreen)
        {
            // True maps to maximize and false to restore, reusing the same button-state updates.
            if (isFullScreen)
            {
                OnMaximizeWindow();
                return;
            }

            OnRestoreWindow();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnCloseWindow()
        {
            // Closes the main window. Exit navigation routes here as well.
            Application.Current.MainWindow.Close();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void NotifyUser(string message)
        {
            SplashAlertText = message;
            // Setting Collapsed first makes the change to Visible raise a notification even when
            // the control was already visible, so every message restarts the flash.
            FlashControlVisibility = Visibility.Collapsed;
            FlashControlVisibility = Visibility.Visible;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnShowMessage(string splashAlertText)
        {
            // Receives the string messages registered in the constructor.
            NotifyUser(splashAlertText);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnAuthorizationStatusChanged(bool x)
        {
            (SelectedViewModel as ImportViewModel)?.RefreshMappings();
        }

        /// <summary>
        /// Alerts are shown through the dispatcher because the executors may raise them off the UI
        /// thread. Invoke waits until the alert is shown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnMappingAlerted(KeyValuePair<string, bool> pair)
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                // Each alert stays for 5000 ms at a width of 300.
                m_manager.ShowAlert(new RadDesktopAlert
                {
                    Header = Resources.TalriVo,
                    Content = pair.Key,
                    ShowDuration = 5000,
                    Width = 300
                }, false);
            })
            );

            // A true value marks the window busy and shows the alert text as the sync message;
            // false clears both. For example, a pair ("Export running", true) sets busy with that
            // text.
            SetBusy(pair.Value);
            SyncMessage = pair.Value ? pair.Key : String.Empty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnConnectSessionCompleted()
        {
            // Completion callback for the import session request. It rebuilds the title once the
            // session is ready.
            SetAppTitle();
        }

        #endregion

    }
}
