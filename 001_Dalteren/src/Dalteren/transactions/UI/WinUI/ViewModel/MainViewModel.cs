/*
 * Routes every navigation request to OnNavigateTo, whether it comes from the NavigationCommand
 * binding, from PageType messages on the default messenger, or from direct calls. OnNavigateTo
 * then swaps SelectedViewModel for a new page view model, opens a modal dialog, starts an external
 * process or runs a background task. Page switches are guarded: a repeat of the last page other
 * than Import is ignored, and leaving an Import or Delete page is refused while its job still has
 * unprocessed items. The constructor wires the window commands, sets the Review and Backup menu
 * visibility from license and settings state, subscribes to messenger messages and to the
 * executors' alert events, and starts a background settings load. currentPageType and the current
 * company feed SetAppTitle, which OnNavigateTo calls at its end unless a guard returns first.
 * IsBusy, SyncMessage and the flash alert text are shared status that executor alerts,
 * long-running actions and preference changes all update.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;
using Dalteren.ExternalStore.Executor;
using Dalteren.transactions.UI.WinUI.EventArgs;
using Dalteren.transactions.UI.WinUI.Helpers;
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
using Telerik.Windows.Controls;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// This view model is responsible for orchestrating the application
    /// workflow, including navigation between the pages and access
    /// to the services that fetch and save the transactions, and preferences.
    /// </summary>
    public class MainViewModel : ViewModelBaseEx
    {
        /// <summary>
        /// Holds the current page. For page targets, OnNavigateTo calls Cleanup on the old value
        /// before replacing it.
        /// </summary>
        private ViewModelBaseEx selectedViewModel;

        /// <summary>
        /// Receives LicenseInfo messages that OnBrowseCommand addresses to the
        /// ApplicationFooterViewModel type after a license upload.
        /// </summary>
        private ApplicationFooterViewModel m_applicationFooterViewModel = new ApplicationFooterViewModel();

        /// <summary>
        /// Set only by page branches and ShowFilteredHistory, and read by SetAppTitle through
        /// ToString. Dialog and link targets leave it alone, so the title keeps naming the last
        /// page.
        /// </summary>
        private PageType currentPageType;

        private bool isBusy;

        private bool isSessionRequested;

        private string appTitle;

        /// <summary>
        /// One alert manager shared by both executor ScheduleAlerted handlers, so their alerts
        /// appear in the same bottom-right stack.
        /// </summary>
        private RadDesktopAlertManager m_manager = new RadDesktopAlertManager(AlertScreenPosition.BottomRight);

        /// <summary>
        /// Starts collapsed while m_maximizeVisibility defaults to Visible, the zero value of
        /// Visibility. So the window begins with the maximize button showing and the restore button
        /// hidden.
        /// </summary>
        private Visibility m_restoreVisibility = Visibility.Collapsed;

        private Visibility m_maximizeVisibility;

        /// <summary>
        /// Backing field of DebugEnabled, whose setter also pushes the value to the import executor
        /// singleton.
        /// </summary>
        private bool m_debugEnabled;

        private string m_splashAlertText;

        /// <summary>
        /// Starts collapsed. NotifyUser flips it to Collapsed and back to Visible on every message.
        /// </summary>
        private Visibility m_flashControlVisibility = Visibility.Collapsed;

        /// <summary>
        /// Set once in the constructor: Visible only when the subscription status is Limited.
        /// </summary>
        private Visibility m_reviewVisibility = Visibility.Collapsed;

        /// <summary>
        /// Set to Visible in the constructor only when the "MutiUserMode" setting reads true.
        /// </summary>
        private Visibility m_backupVisibility = Visibility.Collapsed;

        /// <summary>
        /// Only becomes true from the persisted setting in LoadPageData or through
        /// DisableUdpateChecks.
        /// </summary>
        private bool disableUpdate;

        /// <summary>
        /// Starts at None, so the constructor's first OnNavigateTo(Home) is not mistaken for a
        /// repeat and does build the Home page.
        /// </summary>
        private NavigationType m_previousNavigationType = NavigationType.None;

        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel()
        {
            // Setup the navigation and base commands
            // which will call it to fire back onto the MainViewModel
            OnNavigateTo(NavigationType.Home);
            // The binding passes a NavigationType parameter, which goes into the same OnNavigateTo
            // that the constructor and the PageType messenger handler use.
            NavigationCommand = new RelayCommand<NavigationType>(OnNavigateTo);
            MinimizeCommand = new RelayCommand(OnMinimize);
            RestoreWindowCommand = new RelayCommand(OnRestoreWindow);
            MaximizeWindowCommand = new RelayCommand(OnMaximizeWindow);
            CloseWindowCommand = new RelayCommand(OnCloseWindow);
            BrowseCommand = new RelayCommand(OnBrowseCommand);
            // A true parameter maximizes the window and false restores it; see
            // OnFullScreenModeCommand.
            FullScreenModeCommand = new RelayCommand<bool>(OnFullScreenModeCommand);

            // Read once at construction, so ReviewVisibility does not follow later license changes
            // made through OnBrowseCommand.
            LicenseInfo subscriptionInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
            ReviewVisibility = subscriptionInfo.Status == LicenseStatus.Limited ? Visibility.Visible
                : Visibility.Collapsed;

            // The value is compared after ToLower, so "True" or "TRUE" also make the backup item
            // visible. A null value, meaning the setting is absent, leaves it collapsed.
            var multiUserModeEnabled = ServiceFactory.SettingsService.GetProperty("MutiUserMode");
            if (multiUserModeEnabled != null
                && multiUserModeEnabled.ToLower() == "true")
            {
                BackupVisibility = Visibility.Visible;
            }

            // Maps page messages to navigation: History maps to ImportHistory, four other values
            // map to their namesakes, and any other PageType value is ignored. Each mapped message
            // goes through the usual guards, so a message asking for the current page does
            // nothing.
            Messenger.Default.Register<PageType>(this, delegate (PageType message)
            {
                if (message == PageType.Import)
                {
                    OnNavigateTo(NavigationType.Import);
                }
                else if (message == PageType.Export)
                {
                    OnNavigateTo(NavigationType.Export);
                }
                else if (message == PageType.Delete)
                {
                    OnNavigateTo(NavigationType.Delete);
                }
                else if (message == PageType.History)
                {
                    OnNavigateTo(NavigationType.ImportHistory);
                }
                else if (message == PageType.Home)
                {
                    OnNavigateTo(NavigationType.Home);
                }
            });
            // Runs after the Home page exists; the settings read and update check happen on a
            // background task.
            LoadPageData();
            // Any string message sent to this recipient becomes a flash notification through
            // NotifyUser.
            MessengerInstance.Register(this, delegate(string splashAlertText)
            {
                NotifyUser(splashAlertText);
            });
            // The bool's value is ignored. A bool message only refreshes mappings when the current
            // page is an ImportViewModel; on any other page the null-conditional call does
            // nothing.
            MessengerInstance.Register(this, delegate(bool x)
            {
                (SelectedViewModel as ImportViewModel)?.RefreshMappings();
            });
            // Pair.Key is the alert text and pair.Value the busy flag. Dispatcher.Invoke builds
            // and shows the alert on the UI thread and blocks the raising thread until it has run.
            // SetBusy and SyncMessage then run on the raising thread. Example: ("text", true)
            // shows the alert, turns busy on and sets SyncMessage to "text"; ("text", false) shows
            // it, clears busy and empties SyncMessage.
            DalteRen.ExternalStore.Executor.ExportActionExecutor.Instance.ScheduleAlerted += delegate(KeyValuePair<string, bool> pair)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(delegate
                {
                    m_manager.ShowAlert(new RadDesktopAlert
                    {
                        Header = Resources.TalriVo,
                        Content = pair.Key,
                        ShowDuration = 5000,
                        Width = 300
                    }, false);
                });
                SetBusy(pair.Value);
                SyncMessage = pair.Value == true ? pair.Key : string.Empty;
            };
            // Same handling as the export executor: both feed the same alert manager, busy flag
            // and SyncMessage, so whichever event arrives last decides the busy state.
            ImportActionExecutor.Instance.ScheduleAlerted += delegate (KeyValuePair<string, bool> pair)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(delegate
                {
                    m_manager.ShowAlert(new RadDesktopAlert
                    {
                        Header = Resources.TalriVo,
                        Content = pair.Key,
                        ShowDuration = 5000,
                        Width = 300
                    }, false);
                });
                SetBusy(pair.Value);
                SyncMessage = pair.Value == true ? pair.Key : string.Empty;
            };
        }

        private void LoadPageData()
        {
            AsyncManager.RunTaskBackground(() =>
            {
                // Unlike the multi-user check in the constructor, this comparison is exact and
                // case-sensitive: "True" leaves DisableUpdate false.
                var updateMode = ServiceFactory.SettingsService.GetProperty(PrefrenceKeys.DisableUpdate);

                if (updateMode != null
                && updateMode == "true")
                {
                    // Only ever turns the flag on here. A missing or other value keeps the initial
                    // false.
                    DisableUpdate = true;
                }

                // The DisableUpdate setter raises no change notification, so it is raised here by
                // hand, even when the value stayed false.
                RaisePropertyChanged(() => DisableUpdate);

                // Called after the setting has been applied to DisableUpdate, on the same
                // background task.
                ExcelTransactionsUpdateManager.DelayedCheck();
            });
        }

        private void OnBrowseCommand()
        {
            // Busy stays on while the modal file dialog and the license calls run, and is cleared
            // at the end whatever the dialog returned.
            this.SetBusy(true);

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.ShowReadOnly = true;
            // Only .key files are offered; Multiselect is off, so at most one file comes back.
            openFileDialog.Filter = "Key file(*.key)|*.key";

            openFileDialog.FilterIndex = 0;
            openFileDialog.Multiselect = false;
            // ShowDialog returns a nullable bool, so cancel or close skips the block. A null
            // FileNames turns the count comparison false through the null-conditional.
            if (openFileDialog.ShowDialog() == true
                && openFileDialog.FileNames?.Count() > 0)
            {
                // When WriteLicense returns false, the footer is not told anything and only the
                // invalid-file popup appears.
                if (ServiceFactory.LicenseService.WriteLicense(openFileDialog.FileName))
                {
                    // Validation runs before the status is re-read, so GetSubscriptionInfo
                    // reflects the newly written key. Both outcomes send the info to the footer;
                    // only the popup text differs.
                    ServiceFactory.LicenseService.ValidateLicense();
                    LicenseInfo subscriptionInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
                    if (subscriptionInfo.Status != LicenseStatus.InvalidLicense)
                    {
                        MessengerInstance.Send<LicenseInfo, ApplicationFooterViewModel>(subscriptionInfo);
                        UIManager.ShowPopupAlert(Resources.Status, Resources.Licence_Uploaded_Successfully);
                    }
                    else
                    {
                        MessengerInstance.Send<LicenseInfo, ApplicationFooterViewModel>(subscriptionInfo);
                        UIManager.ShowPopupAlert(Resources.Status, Resources.Invalid_Licence_File);
                    }
                }
                else
                {
                    UIManager.ShowPopupAlert(Resources.Status, Resources.Invalid_Licence_File);
                }
            }

            this.SetBusy(false);
        }

        /// <summary>
        /// Gets a value indicating whether [debug mode enabled].
        /// </summary>
        public bool DebugEnabled
        {
            get { return m_debugEnabled; }
            set
            {
                m_debugEnabled = value;
                // Forwards to the ImportActionExecutor singleton, so the flag affects import runs
                // everywhere, not just this view model. No change notification is raised.
                ImportActionExecutor.Instance.DebugEnabled = m_debugEnabled;
            }
        }

        /// <summary>
        /// Disable Auto Update
        /// </summary>
        public bool DisableUpdate
        {
            get { return disableUpdate; }
            set
            {
                // Stores the value without raising PropertyChanged; LoadPageData raises it itself
                // after setting the value.
                disableUpdate = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [browse command].
        /// </summary>
        public ICommand BrowseCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [full screen mode command].
        /// </summary>
        public ICommand FullScreenModeCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating the previous navigation type.
        /// </summary>
        public NavigationType PreviousNavigationType
        {
            get { return m_previousNavigationType; }
            // Set raises PropertyChanged only when the value differs. OnNavigateTo and
            // ShowFilteredHistory write the field directly and raise nothing.
            set { this.Set(() => this.PreviousNavigationType, ref m_previousNavigationType, value); }
        }

        /// <summary>
        /// Gets the currently selected view model.
        /// </summary>
        public ViewModelBaseEx SelectedViewModel
        {
            get { return selectedViewModel; }
            set { this.Set(() => this.SelectedViewModel, ref selectedViewModel, value); }
        }

        /// <summary>
        /// Gets the application footer view model.
        /// </summary>
        public ApplicationFooterViewModel ApplicationFooterViewModel
        {
            get { return m_applicationFooterViewModel; }
            set { this.Set(() => this.ApplicationFooterViewModel, ref m_applicationFooterViewModel, value); }
        }

        /// <summary>
        /// Gets or sets the splash alert text.
        /// </summary>
        /// <value>
        /// The splash alert text.
        /// </value>
        public string SplashAlertText
        {
            get { return m_splashAlertText; }
            set { this.Set(() => this.SplashAlertText, ref m_splashAlertText, value); }
        }

        /// <summary>
        /// Gets or sets the flash control visibility.
        /// </summary>
        /// <value>
        /// The flash control visibility.
        /// </value>
        public Visibility FlashControlVisibility
        {
            get { return m_flashControlVisibility; }
            set { this.Set(() => this.FlashControlVisibility, ref m_flashControlVisibility, value); }
        }

        /// <summary>
        /// Gets or sets the review item visibility.
        /// </summary>
        /// <value>
        /// The review visibility.
        /// </value>
        public Visibility ReviewVisibility
        {
            get { return m_reviewVisibility; }
            set { this.Set(() => this.ReviewVisibility, ref m_reviewVisibility, value); }
        }

        /// <summary>
        /// Gets or sets the backup item visibility.
        /// </summary>
        /// <value>
        /// The backup visibility.
        /// </value>
        public Visibility BackupVisibility
        {
            get { return m_backupVisibility; }
            set { this.Set(() => this.BackupVisibility, ref m_backupVisibility, value); }
        }

        /// <summary>
        /// Gets the navigation command.
        /// </summary>
        public ICommand NavigationCommand { get; private set; }

        /// <summary>
        /// Gets the minimize command.
        /// </summary>
        public ICommand MinimizeCommand { get; private set; }

        /// <summary>
        /// Gets the restore window command. The intent for this command is only
        /// shown if the application has been maximized.
        /// </summary>
        public ICommand RestoreWindowCommand { get; private set; }

        /// <summary>
        /// Gets the maximize window command. The command is used when the application
        /// is not maximized.
        /// </summary>
        public ICommand MaximizeWindowCommand { get; private set; }

        /// <summary>
        /// Gets the close window command.
        /// </summary>
        public ICommand CloseWindowCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is busy.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set { this.Set(() => this.IsBusy, ref isBusy, value); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is waiting for User interaction.
        /// </summary>
        public bool IsSessionRequested
        {
            get { return isSessionRequested; }
            set { this.Set(() => this.IsSessionRequested, ref isSessionRequested, value); }
        }

        /// <summary>
        /// Gets the application title.
        /// </summary>
        /// <value>
        /// The application title.
        /// </value>
        public string AppTitle
        {
            get
            {
                return appTitle;
            }

            set
            {
                this.Set(() => this.AppTitle, ref appTitle, value);
            }
        }

        /// <summary>
        /// Gets the maximize visibility.
        /// </summary>
        /// <value>
        /// The maximize visibility.
        /// </value>
        public Visibility MaximizeVisibility
        {
            get
            {
                return m_maximizeVisibility;
            }

            set
            {
                this.Set(() => this.MaximizeVisibility, ref m_maximizeVisibility, value);
            }
        }

        /// <summary>
        /// Gets the restore visibility.
        /// </summary>
        /// <value>
        /// The restore visibility.
        /// </value>
        public Visibility RestoreVisibility
        {
            get
            {
                return m_restoreVisibility;
            }

            set
            {
                this.Set(() => this.RestoreVisibility, ref m_restoreVisibility, value);
            }
        }

        /// <summary>
        /// Called when navigation occurs.
        /// </summary>
        /// <param name="navigationType">Type of the navigation.</param>
        public void OnNavigateTo(NavigationType navigationType)
        {
            // The guards below apply only to page targets. Dialogs, links and commands skip them,
            // so they still work while a job is running.
            if (IsPage(navigationType))
            {
                // Returns when the last target is asked for again, for example Export then Export,
                // leaving the page and title untouched. Import is exempt so that re-selecting it
                // can reset the page.
                if (navigationType == m_previousNavigationType && navigationType != NavigationType.Import)
                {
                    return;
                }

                if (this.SelectedViewModel is ImportViewModel)
                {
                    var viewmodel = this.SelectedViewModel as ImportViewModel;
                    var importJob = viewmodel.FileImportGridManager.Job;
                    // A job is still running while TotalCount exceeds ProcessedCount. With 100
                    // total and 40 processed the popup shows and the method returns before
                    // anything changes, including m_previousNavigationType. A null job lets
                    // navigation proceed.
                    if (importJob != null && importJob.TotalCount > importJob.ProcessedCount)
                    {
                        UIManager.ShowPopupAlert(Resources.Processing, Resources.ProcessingYourRequest);
                        return;
                    }
                    else if(navigationType == NavigationType.Import)
                    {
                        // Import to Import with no unfinished job resets the page index to 0 and
                        // clears the grid. Execution then falls through to Cleanup and the
                        // creation of a fresh ImportViewModel.
                        viewmodel.CurrentPage = 0;
                        viewmodel.Clear();
                    }

                }
                else if (this.SelectedViewModel is DeleteViewModel)
                {
                    var deleteJob = (this.SelectedViewModel as DeleteViewModel).Job;
                    // Same unfinished-job test as for Import. Delete to Delete never reaches it,
                    // because the repeat check has already returned.
                    if (deleteJob != null && deleteJob.TotalCount > deleteJob.ProcessedCount)
                    {
                        UIManager.ShowPopupAlert(Resources.Processing, Resources.ProcessingYourRequest);
                        return;
                    }
                }
            }
            // Cleanup runs only for page targets that get this far; dialogs and links leave the
            // current view model selected and in use, so it is not cleaned.
            if (this.SelectedViewModel != null && IsPage(navigationType))
            {
                ((ViewModelBaseEx)this.SelectedViewModel).Cleanup();
            }
            // Home has no license check and is the fallback page used by the constructor and
            // DisconnectCurrentCompany.
            if (navigationType == NavigationType.Home)
            {
                currentPageType = PageType.Home;
                this.SelectedViewModel = new HomePageViewModel();
            }
            else if (navigationType == NavigationType.Import)
            {
                // If the import license check fails, SelectedViewModel and currentPageType keep
                // their old values. The title is still refreshed and Import is still recorded as
                // the previous navigation.
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT))
                {
                    currentPageType = PageType.Import;
                    // The callback reruns SetAppTitle whenever RequestSessionWindow invokes it, in
                    // addition to the unconditional SetAppTitle at the end of this method.
                    this.RequestSessionWindow(true, delegate
                    {
                        this.SetAppTitle();
                    });
                    this.SelectedViewModel = new ImportViewModel();
                }
            }
            else if (navigationType == NavigationType.ImportSettings)
            {
                // Dialog targets create a fresh view model each time and block in ShowDialog; the
                // current page and currentPageType are not changed.
                ImportSettingsViewModel importSettingsViewModel = new ImportSettingsViewModel();
                importSettingsViewModel.ShowDialog();
            }
            else if (navigationType == NavigationType.NetworkSettings)
            {
                NetworkSettingsViewModel networkSettingsViewModel = new NetworkSettingsViewModel();
                networkSettingsViewModel.ShowDialog();
            }
            else if (navigationType == NavigationType.PDFToExcel)
            {
                PDFToExcelViewModel pdfToExcelViewModel = new PDFToExcelViewModel();
                pdfToExcelViewModel.ShowDialog();
            }
            else if (navigationType == NavigationType.ImageToExcel)
            {
                ImageToExcelViewModel imageToExcelViewModel = new ImageToExcelViewModel();
                imageToExcelViewModel.ShowDialog();
            }
            else if (navigationType == NavigationType.ExportMappings)
            {
                // The session is requested before exporting mappings. Importing mappings below
                // does not request one.
                this.RequestSessionWindow(true);
                this.OnExportMapping();
            }
            else if (navigationType == NavigationType.ImportMappings)
            {
                this.OnImportMapping();
            }
            else if (navigationType == NavigationType.DownloadSettings)
            {
                this.RequestSessionWindow(true);
                this.OnDownloadSettings();
            }
            else if (navigationType == NavigationType.UploadSettings)
            {
                this.OnUploadSettings();
            }
            else if (navigationType == NavigationType.Guide)
            {
                // Opens the support website through the shell.
                Process.Start(new ProcessStartInfo(Resources.SupportWebsite));
            }
            else if (navigationType == NavigationType.TakeScreenshot)
            {
                // A null ScreenShotArgs payload is sent on the default messenger; the message type
                // alone signals the request.
                Messenger.Default.Send<ScreenShotArgs>(null);
            }
            else if (navigationType == NavigationType.ImportHistory)
            {
                currentPageType = PageType.History;
                // Busy is set before the deferred creation, with a delay argument of 200. The
                // SetAppTitle at the end of the method already sees History, because
                // currentPageType is set first.
                IsBusy = true;
                RunTaskInUIBackground(200, delegate
                {
                    this.SelectedViewModel = new HistoryViewModel();
                    IsBusy = false;
                });
            }
            else if (navigationType == NavigationType.About)
            {
                AboutViewModel aboutViewModel = new AboutViewModel();
                aboutViewModel.ShowDialog();
            }
            else if (navigationType == NavigationType.SendReport)
            {
                this.IsBusy = true;
                this.RunTaskInUIBackground(200, delegate
                {
                    // Both stay null unless the current page is Delete or Import, so a report from
                    // any other page carries no job.
                    var jobId = default(string);
                    var jobType = default(string);
                    if (this.SelectedViewModel is DeleteViewModel)
                    {
                        jobType = PRIVERIO.JobType.DELETE.ToString();
                        var viewmodel = this.SelectedViewModel as DeleteViewModel;
                        // Job?.JobId gives a null id when the Delete page has no job yet; the
                        // Import branch below does the same.
                        jobId = viewmodel.Job?.JobId;
                    }
                    else if (this.SelectedViewModel is ImportViewModel)
                    {
                        jobType = PRIVERIO.JobType.IMPORT.ToString();
                        var viewmodel = this.SelectedViewModel as ImportViewModel;
                        jobId = viewmodel.FileImportGridManager.Job?.JobId;
                    }
                    var sendErrorReportViewModel = new SendErrorReportViewModel(jobType, jobId);
                    // Busy is cleared before ShowDialog, which blocks until the report dialog
                    // closes.
                    IsBusy = false;
                    sendErrorReportViewModel.ShowDialog();
                });
            }
            else if (navigationType == NavigationType.Export)
            {
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.EXPORT))
                {
                    this.RequestSessionWindow(true, delegate
                    {
                        this.SetAppTitle();
                    });
                    currentPageType = PageType.Export;
                    this.SelectedViewModel = new ExportViewModel(Resources.Export);
                    // The license limit alert runs after the Export page is installed; the Delete
                    // branch follows the same order.
                    ExcelTransactionsLicenseManager.AlertLicenseLimit(PRIVERIO.JobType.EXPORT);
                }
            }
            else if (navigationType == NavigationType.ExportScheduleList)
            {
                // The schedule list needs the export license but does not request a session
                // window.
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.EXPORT))
                {
                    currentPageType = PageType.ExportScheduleList;
                    this.SelectedViewModel = new ScheduleListViewModel();
                }
            }
            else if (navigationType == NavigationType.ImportAutomation)
            {
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT))
                {
                    currentPageType = PageType.ImportAutomation;
                    this.SelectedViewModel = new ImportAutomationViewModel();
                }
            }
            else if (navigationType == NavigationType.Delete)
            {
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.DELETE))
                {
                    this.RequestSessionWindow(true, delegate
                    {
                        this.SetAppTitle();
                    });
                    currentPageType = PageType.Delete;
                    this.SelectedViewModel = new DeleteViewModel();
                    ExcelTransactionsLicenseManager.AlertLicenseLimit(PRIVERIO.JobType.DELETE);
                }
            }
            else if (navigationType == NavigationType.CheckForUpdate)
            {
                this.SyncMessage = Resources.CheckingForUpdate;
                this.IsBusy = true;
                // CheckNow runs on a background task. Every UI update from it is marshalled back
                // through RunTaskInUIBackground, and both outcomes clear IsBusy and SyncMessage.
                AsyncManager.RunTaskBackground(() =>
                {
                    var info = ServiceFactory.AppUpdateService.CheckNow();
                    // An update exists only when info and its upgradeEdition are both non-null.
                    // Any other result shows the no-new-version popup.
                    if (info != null && info.upgradeEdition != null)
                    {
                        // Automatic checks are turned off before the update dialog is shown.
                        ExcelTransactionsUpdateManager.DisableAutoCheck();
                        RunTaskInUIBackground(delegate
                        {
                            var checkForUpdateViewModel = new CheckForUpdateViewModel(info);
                            this.IsBusy = false;
                            this.SyncMessage = string.Empty;
                            checkForUpdateViewModel.ShowDialog();
                        });
                    }
                    else
                    {
                        this.RunTaskInUIBackground(delegate
                        {
                            this.IsBusy = false;
                            this.SyncMessage = string.Empty;
                            UIManager.ShowPopupAlert(Resources.NoNewVersion, Resources.NoNewVersionMessage);
                        });
                    }
                });
            }
            else if (navigationType == NavigationType.IncreaseFont)
            {
                // Steps of 2 while below 20: 16 becomes 18, then 20, then it stops. An odd start
                // such as 19 takes one more step, to 21.
                if (ApplicationViewModel.Instance.BaseFont < 20)
                {
                    ApplicationViewModel.Instance.BaseFont += 2;
                }
            }
            else if (navigationType == NavigationType.DecreaseFont)
            {
                // Steps of 2 down while above 8: 12 becomes 10, then 8, then it stops. 9 would go
                // to 7.
                if (ApplicationViewModel.Instance.BaseFont > 8)
                {
                    ApplicationViewModel.Instance.BaseFont -= 2;
                }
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
                // Opens the sample templates path under the installation folder through the shell,
                // so the system handler for that path decides what opens.
                Process.Start(new ProcessStartInfo($"{ServiceFactory.InstallationPath}\\{Resources.SampleTemplatesPath}"));
            }
            else if (navigationType == NavigationType.Renew)
            {
                // Renew opens the same BuyURL as BuyNow.
                Process.Start(new ProcessStartInfo(Resources.BuyURL));
            }
            else if (navigationType == NavigationType.Register)
            {
                RegistrationModel registrationModel = new RegistrationModel();
                registrationModel.ShowDialog();
            }
            else if (navigationType == NavigationType.UploadLicense)
            {
                // Reuses the license upload flow, including its busy handling and footer update.
                OnBrowseCommand();
            }
            else if (navigationType == NavigationType.Exit)
            {
                OnCloseWindow();
            }
            else if (navigationType == NavigationType.FTP)
            {
                var ftpSettingsViewModel = new FTPSettingsViewModel();
                ftpSettingsViewModel.ShowDialog();
            }
            else if (navigationType == NavigationType.GoogleDrive)
            {
                var googleDriveSettingsViewModel = new GoogleDriveSettingsViewModel();
                googleDriveSettingsViewModel.ShowDialog();
            }
            else if (navigationType == NavigationType.Email)
            {
                var emailViewModel = new EmailViewModel();
                emailViewModel.ShowDialog();
            }
            else if (navigationType == NavigationType.ConnectToQuickBooks)
            {
                // The QuickBooks connection is closed and a new session requested on a background
                // task, not on the UI thread.
                AsyncManager.RunTaskBackground(() =>
                {
                    QBSessionManager.CloseQBConnection();
                    this.RequestSessionWindow(true, delegate
                    {
                        this.SetAppTitle();
                    });
                });
            }
            else if (navigationType == NavigationType.BrowseCompanyFile)
            {
                var openFileDialog = new OpenFileDialog();
                openFileDialog.RestoreDirectory = true;
                openFileDialog.ShowReadOnly = true;
                openFileDialog.Filter = "Company file (*.QBW)|*.QBW";
                openFileDialog.FilterIndex = 0;
                // With ValidateNames off, the dialog does not reject names it considers invalid,
                // so the chosen name reaches RequestSessionWindow as typed.
                openFileDialog.ValidateNames = false;
                openFileDialog.Multiselect = false;
                if (openFileDialog.ShowDialog() == true
                    && openFileDialog.FileNames?.Count() > 0)
                {
                    // The dialog runs on the UI thread. Only the connection work moves to the
                    // background, and the chosen FileName is captured and passed as the third
                    // argument.
                    AsyncManager.RunTaskBackground(() =>
                    {
                        QBSessionManager.CloseQBConnection();
                        this.RequestSessionWindow(true, delegate
                        {
                            this.SetAppTitle();
                        }, openFileDialog.FileName);
                    });
                }
            }
            else if (navigationType == NavigationType.DisconnectCurrentCompany)
            {
                QBSessionManager.CloseQBConnection();
                // Clearing the company removes the "(company)" part from later titles.
                StaticDataProvider.Instance.CurrentCompany = null;
                // The nested call records Home as the previous navigation. When this method
                // continues, it records DisconnectCurrentCompany instead, so a later Home click is
                // not treated as a repeat. If Home was already the previous target, the nested
                // call returns at the repeat check, and only the final SetAppTitle below refreshes
                // the title.
                OnNavigateTo(NavigationType.Home);
            }
            else if (navigationType == NavigationType.Review)
            {
                ReviewHelper.ShowReview(true);
            }
            else if (navigationType == NavigationType.MigrationDesktop)
            {
                // Migration needs both the import and the export license.
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT)
                    && ExcelTransactionsLicenseManager.CheckLicense(JobType.EXPORT))
                {
                    currentPageType = PageType.Migration;
                    this.SelectedViewModel = new MigrationViewModel();
                }
            }
            else if (navigationType == NavigationType.Backup)
            {
                if (ExcelTransactionsLicenseManager.CheckLicense(JobType.EXPORT))
                {
                    currentPageType = PageType.Backup;
                    this.SelectedViewModel = new BackupViewModel();
                }
            }
            else if (navigationType == NavigationType.UPSStore)
            {
                // UPSStore is the only page branch here without a license check.
                this.RequestSessionWindow(true, delegate
                {
                    this.SetAppTitle();
                });
                currentPageType = PageType.UPSStore;
                this.SelectedViewModel = new UPSStoreViewModel();
            }

            // Reached by every path that no guard stopped, dialogs and failed license checks
            // included. For example, opening About from the Export page records About, so choosing
            // Export afterwards rebuilds the page instead of being ignored.
            this.SetAppTitle();
            m_previousNavigationType = navigationType;
        }

        private static bool IsPage(NavigationType navigationType)
        {
            // Only these types are guarded as pages: each replaces the page, so each goes through
            // the repeat check and the running job check.
            return navigationType == NavigationType.Home || navigationType == NavigationType.Import ||
                 navigationType == NavigationType.ExportScheduleList || navigationType == NavigationType.ImportAutomation ||
                 navigationType == NavigationType.Export || navigationType == NavigationType.ImportHistory ||
                 navigationType == NavigationType.Delete || navigationType == NavigationType.MigrationDesktop ||
                 navigationType == NavigationType.Backup || navigationType == NavigationType.UPSStore;
        }

        /// <summary>
        /// Ises to set company name.
        /// </summary>
        /// <param name="navigationType">Type of the navigation.</param>
        /// <returns></returns>
        private static bool IsToSetCompanyName(NavigationType navigationType)
        {
            // True only for Import, Export and Delete.
            return navigationType == NavigationType.Import ||
                navigationType == NavigationType.Export ||
                navigationType == NavigationType.Delete;
        }

        /// <summary>
        /// Sets the application title.
        /// </summary>
        public void SetAppTitle(string enitityName = null)
        {
            // With a company, the title is "Product - Page (Company)". Without one, the
            // two-placeholder format ignores the third argument, giving "Product - Page". For
            // example, product P, page Export and company C give "P - Export (C)".
            AppTitle = string.Format(StaticDataProvider.Instance.CurrentCompany != null ? "{0} - {1} ({2})"
                : "{0} - {1}", Resources.ProductName, currentPageType.ToString(), StaticDataProvider.Instance.CurrentCompany?.CompanyName);
            // A non-null entity name is appended after the whole title: "P - Export (C)" with "E"
            // becomes "P - Export (C) - E".
            if(enitityName != null)
            {
                AppTitle = string.Format("{0} - {1}", AppTitle, enitityName);
            }
        }

        /// <summary>
        /// Shows the filtered history.
        /// </summary>
        /// <param name="date">The date.</param>
        public void ShowFilteredHistory(DateTime date)
        {
            // Opens History filtered by date without going through OnNavigateTo, so the repeat
            // check, the running-job check and Cleanup do not run here.
            currentPageType = PageType.History;
            IsBusy = true;
            RunTaskInUIBackground(200, delegate
            {
                this.SelectedViewModel = new HistoryViewModel(date);
                IsBusy = false;
            });

            SetAppTitle();
            // Records ImportHistory, so an ImportHistory navigation right after this counts as a
            // repeat and does not replace the filtered view.
            m_previousNavigationType = NavigationType.ImportHistory;
        }

        /// <summary>
        /// Enables the debugging.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        public void EnableDebugging(bool enabled)
        {
            NotifyUser(Resources.PreferenceUpdated);
        }

        /// <summary>
        /// Enables the muti user mode.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        public void EnableMutiUserMode(bool enabled)
        {
            // Persists the lowercase strings "true" and "false". BackupVisibility is not touched
            // here; the constructor sets it from this setting.
            if (enabled)
            {
                ServiceFactory.SettingsService.SetProperty(PrefrenceKeys.MutiUserMode, "true");
            }
            else
            {
                ServiceFactory.SettingsService.SetProperty(PrefrenceKeys.MutiUserMode, "false");
            }
            NotifyUser(Resources.PreferenceUpdated);
        }

        /// <summary>
        /// Disables the udpate checks.
        /// </summary>
        /// <param name="disable">if set to <c>true</c> [disable].</param>
        public void DisableUdpateChecks(bool disable)
        {
            // Updates the in-memory flag and writes the exact lowercase "true" or "false" that
            // LoadPageData compares against on the next start.
            if (disable)
            {
                this.DisableUpdate = true;
                ServiceFactory.SettingsService.SetProperty(PrefrenceKeys.DisableUpdate, "true");
            }
            else
            {
                this.DisableUpdate = false;
                ServiceFactory.SettingsService.SetProperty(PrefrenceKeys.DisableUpdate, "false");
            }
            NotifyUser(Resources.PreferenceUpdated);
        }

        private void OnExportMapping()
        {
            // Exports without a file dialog and shows the success popup right after the call
            // returns.
            MappingManager.Instance.ExportMappings();
            UIManager.ShowPopupAlert(Resources.Success, Resources.ExportMappingSuccess);
        }

        private void OnImportMapping()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Filter = "ZIP files (*.zip)|*.zip";
            openFileDialog.FilterIndex = 0;
            openFileDialog.Multiselect = false;
            // Requires a confirmed dialog and at least one selected file before importing.
            if (openFileDialog.ShowDialog() == true
                && openFileDialog.FileNames != null
                && openFileDialog.FileNames.Length != 0)
            {
                MappingService.ImportrMappings(openFileDialog.FileName);
                UIManager.ShowPopupAlert(Resources.Success, Resources.ImportMappingSuccess);
            }
        }

        private void OnDownloadSettings()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // Offers "dalteRen.zip" as the default target in a ZIP-only save dialog.
            saveFileDialog.FileName = "dalteRen";
            saveFileDialog.DefaultExt = ".zip";
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.Filter = "ZIP files (*.zip)|*.zip";
            if (saveFileDialog.ShowDialog() == true)
            {
                // Zips the persistent data folder into the chosen file.
                ServiceFactory.FilePersistenceService.ZipFiles(MachineInfo.Instance.PersistentDataPath, saveFileDialog.FileName);
                UIManager.ShowPopupAlert(Resources.Success, Resources.SettingsDownloaded);
            }
        }

        private void OnUploadSettings()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Filter = "ZIP files (*.zip)|*.zip";
            openFileDialog.FilterIndex = 0;
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == true
                && openFileDialog.FileNames != null
                && openFileDialog.FileNames.Length != 0)
            {
                // Unzips the chosen archive into the persistent data folder, the same folder that
                // OnDownloadSettings zips.
                ServiceFactory.FilePersistenceService.UnZipFiles(MachineInfo.Instance.PersistentDataPath, openFileDialog.FileName, true);
                UIManager.ShowPopupAlert(Resources.Success, Resources.SettingsUploaded);
            }
        }

        /// <summary>
        /// Minimizes the window.
        /// </summary>
        private void OnMinimize()
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Restores the window from maximized state.
        /// </summary>
        private void OnRestoreWindow()
        {
            Application.Current.MainWindow.WindowState = WindowState.Normal;
            // Maximize and restore visibility always change as a pair, so only one of the two
            // window buttons shows at a time.
            this.MaximizeVisibility = Visibility.Visible;
            this.RestoreVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Maximizes the window.
        /// </summary>
        private void OnMaximizeWindow()
        {
            Application.Current.MainWindow.WindowState = WindowState.Maximized;
            this.MaximizeVisibility = Visibility.Collapsed;
            this.RestoreVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Called when [full screen mode command].
        /// </summary>
        /// <param name="isFullScreen">if set to <c>true</c> [is full screen].</param>
        private void OnFullScreenModeCommand(bool isFullScreen)
        {
            // True takes the maximize path and false the restore path, so the button visibility
            // pair stays consistent with the window state.
            if (isFullScreen)
            {
                OnMaximizeWindow();
            }
            else
            {
                OnRestoreWindow();
            }
        }

        /// <summary>
        /// Closes the main window.
        /// </summary>
        private void OnCloseWindow()
        {
            Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// Called when [notify user].
        /// </summary>
        /// <param name="message">The message.</param>
        public void NotifyUser(string message)
        {
            SplashAlertText = message;
            // Set raises a change only when the value differs. Collapsing first makes the switch
            // to Visible a real change on every call, even when the flash control is already
            // visible, so each message replays the flash.
            FlashControlVisibility = Visibility.Collapsed;
            FlashControlVisibility = Visibility.Visible;
        }
    }
}
