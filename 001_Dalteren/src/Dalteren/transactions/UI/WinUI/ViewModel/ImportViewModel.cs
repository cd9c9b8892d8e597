/*
 * Drives a three-step import wizard: pick a file, entity and sheet; map file columns to entity
 * fields; then review the parsed rows and send the chosen ones on. OnBrowseCommand sets FilePath
 * and fills AllSheets through LoadSheets. OnPageChanging and OnMoveToReviewPageCommand check the
 * first-step fields and the mapping, which FieldMappingManager holds. When CurrentPage becomes 2,
 * OnPageAfterChanged parses the file into FileData. OnFinishImport then hands the selected rows to
 * FileImportGridManager.SendtoQB, which reports progress through UpdateProcessDetails and
 * OnSyncCompleted. Two flags change these paths: m_trySkipMappingPage suppresses confirmation
 * dialogs, and skipPageEvents stops re-parsing while InitializeAll replays a stored job.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using Microsoft.Win32;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Parser;
using Dalteren.transactions.UI.WinUI.Helpers;
using Constants = Dalteren.transactions.UI.WinUI.Helpers.Constants;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.StaticData;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Wizard;
using ExcelTransactions = Dalteren.transactions.UI.WinUI.Properties.Resources;
using ImportService.Helper;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Relies on members inherited from ViewModelBaseEx: Set, Validate, the errorMessages
    /// collection, SetBusy, SyncMessage, ExecuteForUI and the RunTaskInBackground overloads.
    /// FieldMappingManager and FileImportGridManager both receive this instance and call back into
    /// it.
    /// </summary>
    public class ImportViewModel : ViewModelBaseEx
    {
        /// <summary>
        /// Shared by every instance; it logs failures from GetAllTaxCodes and from loading stored
        /// job data in InitializeAll.
        /// </summary>
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportViewModel));

        /// <summary>
        /// Raised by OnSyncStarted when date validation fails and the user either cancels or opens
        /// the import settings. In both cases the import does not start, so subscribers can restore
        /// the wizard.
        /// </summary>
        public event Action DateSettingsCancelledOrOpened;

        /// <summary>
        /// Create custom event delegate.
        /// </summary>
        public delegate void OnDataChangeNotification();

        /// <summary>
        /// Order matters here. FieldMappingManager must exist before the commands that bind its
        /// methods are built, because a delegate cannot be made over a null instance. The final
        /// ClearAllGridData skips the collections that are still null and empties SelectedFileData.
        /// </summary>
        public ImportViewModel()
        {
            manager = new RadDesktopAlertManager();
            m_fileFoundText = "";
            m_loadingSheetText = "";
            m_sheetControlsVisibility = Visibility.Collapsed;
            m_reviewControlVisibility = Visibility.Collapsed;
            m_warningsVisibility = Visibility.Collapsed;
            m_canImportContinue = true;
            // LoadEntities is virtual and runs from the base constructor, so an override runs
            // before any derived constructor body has set its own fields.
            LoadEntities();
            AllSheets = new ObservableCollection<FileData>();
            // Both managers take this view model and read and write its properties, such as
            // SelectedEntity, FilePath, FileData and SelectedFileData.
            FieldMappingManager = new FieldMappingManager(this);
            FileImportGridManager = new FileImportGridManager(this);
            Steps = new ObservableCollection<String>();
            AddSteps();
            BrowseCommand = new RelayCommand(OnBrowseCommand);
            // DownloadCommand runs the same browse handler as BrowseCommand.
            DownloadCommand = new RelayCommand(OnBrowseCommand);
            ShowTransaction = new DelegateCommand(OnShowTransaction);
            OpenSettings = new RelayCommand(OnOpenSettings);
            SaveMapping = new RelayCommand(FieldMappingManager.OnSaveMapping);
            DeleteMapping = new RelayCommand(FieldMappingManager.OnDeleteMapping);
            GenerateHeaders = new RelayCommand(FieldMappingManager.OnGenerateHeaders);
            SelectMapping = new RelayCommand(FieldMappingManager.OnSelectMapping);
            ShowFieldsCommand = new RelayCommand(OnShowFieldsCommand);
            ResetMappingCommand = new RelayCommand(OnResetMappingCommand);
            SampleTemplateCommand = new RelayCommand(OnSampleTemplateCommand);
            MoveToReviewPageCommand = new RelayCommand(OnMoveToReviewPageCommand);
            ClearPreviousJobCommand = new RelayCommand(OnClearPreviousJobCommand);
            // These two commands take their argument from the binding: a History row for undo, and
            // a PRIVERIOEntity row for the warning list.
            UndoCommand = new RelayCommand<History>(OnUndoCommand);
            WarningCommand = new RelayCommand<PRIVERIOEntity>(OnWarningCommand);
            ViewErrorMessageCommand = new RelayCommand(OnViewErrorMessageCommand);
            ViewWarningMessageCommand = new RelayCommand(OnViewWarningMessageCommand);
            HelpCommand = new RelayCommand(OnHelpCommand);
            SelectedFileData = new ObservableCollection<PRIVERIOEntity>();
            // This alert manager, positioned top-left, replaces the one created at the start of
            // the constructor.
            manager = new RadDesktopAlertManager(AlertScreenPosition.TopLeft);
            // Starts with the text that OnShowFieldsCommand shows while ShowOnlyImportantFields is
            // false.
            ShowFieldsText = Dalteren.transactions.UI.WinUI.Properties.Resources.ShowImportentFields;
            m_validationMessage = string.Empty;
            ClearAllGridData();
        }

        protected virtual void LoadEntities()
        {
            // OrderByDescending makes TxnOrList the primary sort key. LINQ ordering is stable, so
            // the alphabetical EntityName order from the first OrderBy survives inside each
            // TxnOrList group.
            AllEntities = new ObservableCollection<EntityMapping>(StaticDataProvider.Instance.Entities.ToEntityMapping().OrderBy(x => x.EntityName).OrderByDescending(y => y.TxnOrList));
        }

        /// <summary>
        /// Virtual so a derived wizard can supply other step titles. The order of the three entries
        /// is the order the wizard shows them.
        /// </summary>
        protected virtual void AddSteps()
        {
            Steps.Add(ExcelTransactions.ImportStep1Title);
            Steps.Add(ExcelTransactions.ImportStep2Title);
            Steps.Add(ExcelTransactions.ImportStep3Title);
        }

        /// <summary>
        /// Resets the wizard for a new import while keeping FilePath. LoadSheets therefore re-reads
        /// the sheets of the current file, or yields an empty AllSheets when no path is set. The
        /// data collections are set to null rather than emptied, which ClearAllGridData tolerates.
        /// </summary>
        public void Clear()
        {
            LoadSheets();
            SheetControlsVisibility = Visibility.Visible;
            SelectedEntity = null;
            SelectedSheetName = null;
            FileData = null;
            ErrorFileData = null;
            SuccessFileData = null;
            m_fileFoundText = string.Empty;
            // Turns the page handlers back on after InitializeAll disabled them for a replayed
            // job.
            skipPageEvents = false;
            FieldMappingManager.SelectedMapping = null;
            FieldMappingManager.ApplicableSavedMappings.Clear();
            FileImportGridManager.Clear();
            return;
        }

        #region Variables

        private string filePath;

        private EntityMapping selectedEntity;

        private FileData selectedSheetName;

        private int currentPage;

        private RadDesktopAlertManager manager;

        /// <summary>
        /// True while InitializeAll shows a stored job. LoadFileDataStarted and
        /// LoadFileDataCompleted do nothing while it is set, so the stored rows are not replaced by
        /// a fresh parse of the file.
        /// </summary>
        private bool skipPageEvents;

        /// <summary>
        /// Rows parsed from the file with the current mapping. LoadFileDataStarted replaces the
        /// whole collection on each load.
        /// </summary>
        private ObservableCollection<PRIVERIOEntity> fileData;

        /// <summary>
        /// Rows to send. OnSyncStarted refills it with just the ticked rows, and InitializeAll
        /// appends the rows of a stored job.
        /// </summary>
        private ObservableCollection<PRIVERIOEntity> m_selectedFileData;

        /// <summary>
        /// This class only reads, clears or nulls this collection and the success collection.
        /// OnSyncCompleted raises their change notices, because the setters do not.
        /// </summary>
        private ObservableCollection<PRIVERIOEntity> m_errorFileData;

        private ObservableCollection<PRIVERIOEntity> m_successFileData;

        #endregion Variables

        #region Properties

        public ObservableCollection<String> Steps { get; private set; }

        public ICommand BrowseCommand { get; private set; }

        public ICommand SampleTemplateCommand { get; private set; }

        public ICommand ShowTransaction { get; private set; }

        public ICommand OpenSettings { get; private set; }

        public ICommand SelectMapping { get; private set; }

        public ICommand GenerateHeaders { get; private set; }

        public ICommand ShowFieldsCommand { get; private set; }

        public ICommand ResetMappingCommand { get; private set; }

        public ICommand MoveToReviewPageCommand { get; private set; }

        public ICommand ClearPreviousJobCommand { get; private set; }

        public ICommand WarningCommand { get; private set; }

        public ICommand UndoCommand { get; private set; }

        public ICommand ViewErrorMessageCommand { get; private set; }

        public ICommand ViewWarningMessageCommand { get; private set; }

        /// <summary>
        /// Holds the mapping state: SelectedMapping, MappedHeaders, Headers,
        /// ApplicableSavedMappings, and the ShowOnlyImportantFields, GenerateHeaders, LoadIIF and
        /// MappingChanged flags.
        /// </summary>
        public FieldMappingManager FieldMappingManager { get; private set; }

        /// <summary>
        /// Holds the grid for the review step and the Job and History of a replayed import. It also
        /// does the sending (SendtoQB) and cancelling.
        /// </summary>
        public FileImportGridManager FileImportGridManager { get; private set; }

        private string m_fileFoundText;

        /// <summary>
        /// The Display and Required attributes give Validate its field name and the FieldRequired
        /// message when the page-leaving checks find no path.
        /// </summary>
        [Display(Name = "File", ResourceType = typeof(Dalteren.transactions.UI.WinUI.Properties.Resources))]
        [Required(ErrorMessageResourceName = "FieldRequired", ErrorMessageResourceType = typeof(Dalteren.transactions.UI.WinUI.Properties.Resources))]
        public string FilePath
        {
            get { return filePath; }
            set { Set(() => FilePath, ref filePath, value); }
        }

        public string FileFoundText
        {
            get { return m_fileFoundText; }
            set { Set(() => FileFoundText, ref m_fileFoundText, value); }
        }

        private string m_loadingSheetText;

        private string m_showFieldsText;

        public string ShowFieldsText
        {
            get { return m_showFieldsText; }
            set { Set(() => ShowFieldsText, ref m_showFieldsText, value); }
        }

        /// <summary>
        /// Set by ValidatePage1 to list unmapped mandatory or dependent fields. OnPageAfterChanged
        /// clears it on any page other than 1.
        /// </summary>
        private string m_validationMessage;

        public string ValidationMessage
        {
            get { return m_validationMessage; }
            set { Set(() => ValidationMessage, ref m_validationMessage, value); }
        }

        /// <summary>
        /// Besides storing the value, the setter puts the entity name in the main window title,
        /// then reloads the saved mappings that apply to the new entity in the background.
        /// </summary>
        [Display(Name = "Entity", ResourceType = typeof(Dalteren.transactions.UI.WinUI.Properties.Resources))]
        [Required(ErrorMessageResourceName = "FieldRequired", ErrorMessageResourceType = typeof(Dalteren.transactions.UI.WinUI.Properties.Resources))]
        public EntityMapping SelectedEntity
        {
            get { return selectedEntity; }
            set
            {
                Set(() => SelectedEntity, ref selectedEntity, value);
                if (SelectedEntity != null)
                {
                    ServiceLocator.Current.GetInstance<MainViewModel>().SetAppTitle(SelectedEntity.EntityName);
                }

                // The lambda reads the selectedEntity field and CurrentPage when the task runs,
                // not when it is queued. A change made meanwhile is seen, and a null entity is
                // passed on as null.
                AsyncManager.RunTaskBackground(10, () =>
                {
                    // Skipped on page 2. InitializeAll sets CurrentPage, by default to 2, before
                    // it assigns SelectedEntity, so replaying a job keeps the stored mapping
                    // instead of reloading the saved list.
                    if (CurrentPage != 2)
                    {
                        FieldMappingManager.LoadApplicableSavedMappings(selectedEntity);
                    }
                });
            }
        }

        /// <summary>
        /// A FileData item whose Data holds the sheet name. InitializeAll builds one directly from
        /// the stored sheet name.
        /// </summary>
        [Display(Name = "Sheet", ResourceType = typeof(Dalteren.transactions.UI.WinUI.Properties.Resources))]
        [Required(ErrorMessageResourceName = "FieldRequired", ErrorMessageResourceType = typeof(Dalteren.transactions.UI.WinUI.Properties.Resources))]
        public FileData SelectedSheetName
        {
            get { return selectedSheetName; }
            set { Set(() => SelectedSheetName, ref selectedSheetName, value); }
        }
        public ObservableCollection<EntityMapping> AllEntities { get; set; }

        /// <summary>
        /// The mapping used to parse and send. LoadFileDataStarted sets it from the current
        /// mapping, and InitializeAll sets it from job history. InitJobContext reads its
        /// SourceSystem, and ValidateTaxCodeLookup reads its Lines.
        /// </summary>
        public MappingConfig MappingConfig
        {
            get { return m_mappingConfig; }
            set { Set(() => MappingConfig, ref m_mappingConfig, value); }
        }

        private MappingConfig m_mappingConfig;

        /// <summary>
        /// LoadSheets replaces the whole collection rather than editing it, so bindings see a new
        /// instance through Set.
        /// </summary>
        public ObservableCollection<FileData> AllSheets
        {
            get { return m_allSheets; }
            set { Set(() => AllSheets, ref m_allSheets, value); }
        }

        private ObservableCollection<FileData> m_allSheets;

        public int CurrentPage
        {
            get { return currentPage; }
            set { Set(() => CurrentPage, ref currentPage, value); }
        }

        /// <summary>
        /// Visible when the user must choose among several sheets of a spreadsheet-like or Access
        /// file. Hidden when the sheet is chosen automatically or there are none.
        /// </summary>
        public Visibility SheetControlsVisibility
        {
            get { return m_sheetControlsVisibility; }
            set { Set(() => SheetControlsVisibility, ref m_sheetControlsVisibility, value); }
        }

        private Visibility m_sheetControlsVisibility;

        public Visibility ReviewControlVisibility
        {
            get { return m_reviewControlVisibility; }
            set { Set(() => ReviewControlVisibility, ref m_reviewControlVisibility, value); }
        }

        private Visibility m_reviewControlVisibility;

        /// <summary>
        /// True while OnMoveToReviewPageCommand or InitializeAll runs. While it is set, IsContinue
        /// answers false without a dialog, and leaving page 2 forward skips ValidatePage1.
        /// </summary>
        private bool m_trySkipMappingPage;

        private bool m_update;

        private PRIVERIOEntity m_selectedErrorMessage;

        public PRIVERIOEntity SelectedErrorMessage
        {
            get { return m_selectedErrorMessage; }
            set { Set(() => SelectedErrorMessage, ref m_selectedErrorMessage, value); }
        }

        private PRIVERIOEntity m_selectedSuccessMessage;

        public PRIVERIOEntity SelectedSuccessMessage
        {
            get { return m_selectedSuccessMessage; }
            set { Set(() => SelectedSuccessMessage, ref m_selectedSuccessMessage, value); }
        }

        /// <summary>
        /// When true, InitJobContext switches the insert strategies to overriding existing
        /// transactions and updating duplicate list items. InitializeAll resets it to false.
        /// </summary>
        public bool Update
        {
            get { return m_update; }
            set { Set(() => Update, ref m_update, value); }
        }

        /// <summary>
        /// The setter raises no change notice; OnSyncCompleted raises one for FileData once loading
        /// has finished.
        /// </summary>
        public ObservableCollection<PRIVERIOEntity> FileData
        {
            get { return fileData; }
            set { fileData = value; }
        }

        public ObservableCollection<PRIVERIOEntity> SelectedFileData
        {
            get { return m_selectedFileData; }
            set { m_selectedFileData = value; }
        }

        public ObservableCollection<PRIVERIOEntity> ErrorFileData
        {
            get { return m_errorFileData; }
            set { m_errorFileData = value; }
        }

        public ObservableCollection<PRIVERIOEntity> SuccessFileData
        {
            get { return m_successFileData; }
            set { m_successFileData = value; }
        }

        public ICommand SaveMapping { get; private set; }
        public ICommand DeleteMapping { get; private set; }
        public ICommand DownloadCommand { get; private set; }
        public ICommand HelpCommand { get; private set; }

        public Visibility WarningsVisibility
        {
            get { return m_warningsVisibility; }
            set { Set(() => WarningsVisibility, ref m_warningsVisibility, value); }
        }

        private Visibility m_warningsVisibility;

        private bool m_isSyncStarted;

        /// <summary>
        /// Set true just before OnSyncStarted queues the send, and back to false in
        /// OnSyncCompleted.
        /// </summary>
        public bool IsSyncStarted
        {
            get { return m_isSyncStarted; }
            set { Set(() => IsSyncStarted, ref m_isSyncStarted, value); }
        }

        /// <summary>
        /// Plain auto-property with no notification, so OnBrowseCommand raises PropertyChanged by
        /// hand after each change.
        /// </summary>
        public bool IsFileProcessing { get; set; }

        private bool m_canImportContinue;

        /// <summary>
        /// Reset to true when a sync starts and set false by ActionCancelled. While it is false,
        /// UpdateProcessDetails leaves SyncMessage alone, so the cancel text stays visible.
        /// </summary>
        public bool CanImportContinue
        {
            get { return m_canImportContinue; }
            set { Set(() => CanImportContinue, ref m_canImportContinue, value); }
        }

        private decimal m_syncProgressValue;

        /// <summary>
        /// Percentage of processed rows, from 0 to 100, computed in UpdateProcessDetails.
        /// </summary>
        public decimal SyncProgressValue
        {
            get { return m_syncProgressValue; }
            set { Set(() => SyncProgressValue, ref m_syncProgressValue, value); }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Opens the help page for the selected entity when it has a name, otherwise the general
        /// learn-more link. The link is started as a process.
        /// </summary>
        private void OnHelpCommand()
        {
            string url;
            if (SelectedEntity != null && !string.IsNullOrEmpty(SelectedEntity.EntityName))
            {
                url = Dalteren.transactions.UI.WinUI.Helpers.Constants.GetEntityURL(SelectedEntity.EntityName);
            }
            else
            {
                url = Dalteren.transactions.UI.WinUI.Properties.Resources.LearnMoreURL;
            }
            System.Diagnostics.Process.Start(new ProcessStartInfo(url));
        }

        /// <summary>
        /// Switches the main window to the delete view and opens the detail for this history entry
        /// there. The null-conditional call skips that step if the selected view is not a
        /// DeleteViewModel.
        /// </summary>
        private void OnUndoCommand(History history)
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            mainViewModel.OnNavigateTo(NavigationType.Delete);
            var deleteVM = mainViewModel.SelectedViewModel as DeleteViewModel;
            deleteVM?.OnDetail(history);
        }

        /// <summary>
        /// Collects every row with at least one warning, error rows first and then success rows.
        /// The row picked in the dialog, or null, becomes the selection of both grids.
        /// </summary>
        private void OnViewWarningMessageCommand()
        {
            var errorMessages = new List<PRIVERIOEntity>();
            errorMessages.AddRange(ErrorFileData.Where(x => x.Warnings != null && x.Warnings.Count > 0));
            errorMessages.AddRange(SuccessFileData.Where(x => x.Warnings != null && x.Warnings.Count > 0));

            var warningVM = new WarningMessageViewModel(errorMessages);
            warningVM.ShowDialog();
            SelectedSuccessMessage = SelectedErrorMessage = warningVM.SelectedPRIVERIOEntity;
        }

        /// <summary>
        /// Lists only the error rows whose error message has non-empty text, and selects the row
        /// picked in the dialog.
        /// </summary>
        private void OnViewErrorMessageCommand()
        {
            var errorMessages = ErrorFileData.Where(x => x.ErrorMessage != null && !string.IsNullOrEmpty(x.ErrorMessage.Message)).ToList();

            var errorVM = new ErrorMessageViewModel(errorMessages);
            errorVM.ShowDialog();
            SelectedErrorMessage = errorVM.SelectedPRIVERIOEntity;
        }

        /// <summary>
        /// Opens the warning list only for a row with one or more warnings; other clicks do
        /// nothing.
        /// </summary>
        private void OnWarningCommand(PRIVERIOEntity entity)
        {
            if (entity != null && entity.Warnings != null && entity.Warnings.Count > 0)
            {
                new WarningListViewModel(entity.Warnings).ShowDialog();
            }
        }

        /// <summary>
        /// With Job cleared, InitializeAll does nothing until a new job is assigned, because it
        /// checks Job first.
        /// </summary>
        private void OnClearPreviousJobCommand()
        {
            FileImportGridManager.Job = null;
            return;
        }

        /// <summary>
        /// Shortcut from the first step straight to review. It runs only when the license check
        /// returns true.
        /// </summary>
        private void OnMoveToReviewPageCommand()
        {
            if (ExcelTransactionsLicenseManager.AlertLicenseExceedLimit(JobType.IMPORT))
            {
                // With this flag set, ValidatePage1 gets a false answer from IsContinue without
                // any dialog. For example, one unmapped mandatory field sets ValidationMessage,
                // ValidatePage1 returns false, and the user lands on the mapping page (1) instead
                // of review (2).
                m_trySkipMappingPage = true;
                if (AllSheets != null && AllSheets.Count == 1)
                {
                    SelectedSheetName = AllSheets[0];
                }
                // Each Validate call records failures in errorMessages; any failure leaves
                // CurrentPage unchanged.
                Validate(() => FilePath, FilePath);
                Validate(() => SelectedEntity, SelectedEntity);
                Validate(() => SelectedSheetName, SelectedSheetName);

                // Headers must be loaded and matched to the current file before ValidatePage1 can
                // inspect MappedHeaders.
                if (errorMessages.Count == 0)
                {
                    FieldMappingManager.LoadHeaders();
                    FieldMappingManager.MatchHeadersWithCurrentFile();
                    if (ValidatePage1())
                    {
                        CurrentPage = 2;
                    }
                    else
                    {
                        CurrentPage = 1;
                    }
                }
                // Cleared at the end so later page changes show the confirmation dialogs again.
                m_trySkipMappingPage = false;
            }
        }

        /// <summary>
        /// Lets the user pick one file and starts three background jobs: loading the mapping,
        /// listing the sheets, and checking the import history for the same file name.
        /// </summary>
        private void OnBrowseCommand()
        {
            var openFileDialog = new OpenFileDialog
            {
                RestoreDirectory = true,
                ShowReadOnly = true,
                Filter = Constants.EXCEL_FILTER,
                FilterIndex = 0,
                Multiselect = false
            };

            var result = openFileDialog.ShowDialog();

            // The extension is lower-cased, so "Data.XLSX" gives ".xlsx". It is compared with "."
            // plus each FileType description. A file with no extension is accepted as well.
            if (result == true && openFileDialog.FileNames.Count() > 0)
            {
                //found the file;
                FileInfo fileInfo = new FileInfo(openFileDialog.FileName);
                var currentExtension = fileInfo.Extension.ToLower();
                if (currentExtension != "."+FileType.XLS.GetDescription() && currentExtension != "." + FileType.XLSX.GetDescription()
               && currentExtension != "."+FileType.CSV.GetDescription() && currentExtension != "." + FileType.TXT.GetDescription() && currentExtension != "."+FileType.IIF.GetDescription()
               && currentExtension != "."+FileType.ODS.GetDescription() && currentExtension != "."+FileType.QBO.GetDescription() && currentExtension != "."+FileType.QFX.GetDescription()
               && currentExtension != "."+FileType.MS_ACCESS.GetDescription() && currentExtension != "")
                {
                    UIManager.ShowPopupAlert(ExcelTransactions.NotValidFileType, ExcelTransactions.NotValidFileTypeMessage);
                    return;
                }

                // Must be set before LoadMapping runs, since it tells the mapping manager whether
                // the chosen file is IIF.
                FieldMappingManager.LoadIIF = currentExtension == "."+FileType.IIF.GetDescription();
                // LoadMapping runs on a background task queued from the UI scheduler, and the busy
                // indicator is cleared when it completes.
                UIManager.RunTaskInUIBackground(100, () =>
                {
                    RunTaskInBackground(FieldMappingManager.LoadMapping, () =>
                    {
                        SetBusy(false);
                    });
                });

                // Assigned after the extension check, so a rejected file leaves the previous path
                // in place.
                FilePath = openFileDialog.FileName;

                IsFileProcessing = true;
                RaisePropertyChanged(() => IsFileProcessing);

                // Lists the sheets off the UI thread. With exactly one sheet, it is selected and
                // the picker hidden. If exactly one saved mapping applies, the wizard also jumps
                // to page 1.
                AsyncManager.RunTaskBackground(() =>
                {
                    LoadSheets();
                    if (AllSheets.Count == 1)
                    {
                        SelectedSheetName = AllSheets[0];
                        SheetControlsVisibility = Visibility.Collapsed;
                        if (this.FieldMappingManager.ApplicableSavedMappings.Count == 1)
                        {
                            CurrentPage = 1;
                        }
                    }
                    else if (AllSheets.Count > 1)
                    {
                        // With several sheets, the picker is shown only for xlsx, xls, ods and
                        // Access files. Other types, such as csv, keep it hidden even when the
                        // parser reports several sheets.
                        if (currentExtension == "."+FileType.XLSX.GetDescription() || currentExtension == "."+FileType.XLS.GetDescription()
                           || currentExtension == "."+FileType.ODS.GetDescription() || currentExtension == "."+FileType.MS_ACCESS.GetDescription())
                        {
                            SheetControlsVisibility = Visibility.Visible;
                        }
                        else
                        {
                            SheetControlsVisibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        SheetControlsVisibility = Visibility.Collapsed;
                    }

                    IsFileProcessing = false;

                    // Raised after IsFileProcessing is cleared, so bindings update with the final
                    // sheet list, selection and flag together.
                    RaisePropertyChanged(() => AllSheets);
                    RaisePropertyChanged(() => IsFileProcessing);
                    RaisePropertyChanged(() => SelectedSheetName);
                });

                // Runs alongside sheet loading, so the "imported earlier" notice can appear before
                // the sheets do.
                AsyncManager.RunTaskBackground(() =>
                {
                    NotifyUserIfFileAlreadyImported();
                });
            }
        }

        /// <summary>
        /// Opens the sample templates folder, a path under the installation directory.
        /// </summary>
        private void OnSampleTemplateCommand()
        {
            Process.Start(
                new ProcessStartInfo(ServiceFactory.InstallationPath + "/" + Dalteren.transactions.UI.WinUI.Properties.Resources.SampleTemplatesPath));
        }

        private void NotifyUserIfFileAlreadyImported()
        {
            // Only the file name is compared. Any IMPORT or UPSSTORE history whose file path
            // contains that name counts as a match, even one from another folder.
            var fileName = FilePath.Split('\\').Last();
            // A null result from GetAll gives an empty list, and the notice is then cleared. For
            // example, a stored path ending in "jan.xlsx.bak" contains "jan.xlsx" and counts as a
            // match.
            var histories = ServiceFactory.HistoryManager.GetAll()?.Where(x => x.Action == HistoryAction.IMPORT || x.Action == HistoryAction.UPSSTORE)
                                          .ToList() ?? new List<History>();
            foreach (var history in histories)
            {
                if (history.File.Contains(fileName))
                {
                    FileFoundText = "This file was imported earlier";
                    return;
                }
            }

            FileFoundText = string.Empty;
        }

        /// <summary>
        /// The command argument is the clicked Image. Its DataContext is the grid row, whose Id
        /// opens that transaction in the QB session.
        /// </summary>
        public void OnShowTransaction(Object obj)
        {
            var mapping = (PRIVERIOEntity) (obj as Image).DataContext;

            QBSessionManager.OpenQBConnection();
            // Bill payment, bank statement, credit card statement and item rows decide their own
            // entity type. Other rows take it from the entity selected in the wizard.
            var entityType =
                mapping is BillPaymentEntity || mapping is BankStatementEntity || mapping is CreditCardStatementEntity || mapping is ItemEntity
                    ? Dalteren.transactions.UI.WinUI.Helpers.Constants.ConvertToEntity(mapping)
                    : Dalteren.transactions.UI.WinUI.Helpers.Constants.ConvertToEntity(SelectedEntity.EntityName);
            QBGeneralService.DisplayTxn(mapping.Id, entityType);
        }


        private void OnOpenSettings()
        {
            new ImportSettingsViewModel().ShowDialog();
        }

        /// <summary>
        /// Builds the sheet list for FilePath through the parser chosen by FileParserFactory for
        /// the request. No path gives an empty list and no further work.
        /// </summary>
        private void LoadSheets()
        {
            if (string.IsNullOrEmpty(FilePath))
            {
                AllSheets = new ObservableCollection<FileData>();
                return;
            }

            var sheets = new List<FileData>();
            var fileRequest = new FileParserRequest();
            fileRequest.Path = FilePath;
            var parser = FileParserFactory.GetParser(fileRequest);
            foreach (var sheet in parser.GetSheets(fileRequest))
            {
                sheets.Add(sheet);
            }

            AllSheets = new ObservableCollection<FileData>(sheets);

            // The first sheet is preselected for every type except QBO, XLSX and Access. Those
            // wait for OnBrowseCommand's single-sheet rule or the user. A one-sheet CSV, for
            // example, is selected here.
            FileType fileType = FileUtil.GetFileType(fileRequest);
            if (fileType != FileType.QBO && fileType != FileType.XLSX && fileType != FileType.MS_ACCESS && AllSheets.Count > 0)
            {
                SelectedSheetName = AllSheets[0];
            }

            RaisePropertyChanged(() => AllSheets);
            RaisePropertyChanged(() => SelectedSheetName);

            // An empty result shows an "invalid file" popup. ExecuteForUI is used because this
            // method runs on background tasks.
            if (sheets == null || sheets.Count == 0)
            {
                ExecuteForUI(() =>
                {
                    UIManager.ShowPopupAlert(Dalteren.transactions.UI.WinUI.Properties.Resources.Error, Dalteren.transactions.UI.WinUI.Properties.Resources.InvalidFile);
                });
            }
        }
        /// <summary>
        /// Background half of the review-page load, paired with LoadFileDataCompleted by
        /// OnPageAfterChanged. Exceptions other than NotSupportedException propagate to
        /// RunTaskInBackground.
        /// </summary>
        protected void LoadFileDataStarted()
        {
            if (!skipPageEvents)
            {
                try
                {
                    // The mapping on screen becomes MappingConfig and is saved under the selected
                    // mapping's name before parsing. This expects SelectedMapping to be set.
                    MappingConfig = FieldMappingManager.GetCurrentMapping();
                    FieldMappingManager.SaveMappingInStore(FieldMappingManager.SelectedMapping.Name, true);

                    var importSettings = ImportConstantHelper.GetUserImportSetting();
                    // Turning on header generation in the mapping manager overrides the stored
                    // user setting for this parse only.
                    if (FieldMappingManager.GenerateHeaders)
                    {
                        importSettings.GenerateHeaders = true;
                    }
                    // Without a Licensed status only the first 50 parsed rows are kept. For
                    // example, a 120-row file shows 50 rows. A null list from the mapping service
                    // becomes an empty collection below.
                    var entities = ServiceFactory.LicenseService.GetSubscriptionInfo().Status != LicenseStatus.Licensed
                                   ? MappingService.getEntityList(importSettings, MappingConfig, FilePath, selectedSheetName)?.Take(50).ToList()
                                   : MappingService.getEntityList(importSettings, MappingConfig, FilePath, selectedSheetName);
                    if (entities != null)
                    {
                        FileData = new ObservableCollection<PRIVERIOEntity>(entities);
                    }
                    else
                    {
                        FileData = new ObservableCollection<PRIVERIOEntity>();
                    }
                    FileImportGridManager.LoadData();
                }
                catch (NotSupportedException ex)
                {
                    // Clears the busy indicator here because the completion callback may not run
                    // after this failure; the popup shows the parser's message.
                    SetBusy(false);
                    RunTaskInUIBackground(() => {
                        UIManager.ShowPopupAlert(ex.Message, Dalteren.transactions.UI.WinUI.Properties.Resources.InvalidFileMessage);
                    });
                }
            }
        }

        /// <summary>
        /// Sets the busy state from a new thread, so the caller does not wait for it.
        /// </summary>
        private void TurnOnBusy()
        {
            var thread = new Thread(ShowBusy);
            thread.Start();
        }

        private void ShowBusy()
        {
            SetBusy(true);
        }

        private void TurnOffBusy()
        {
            var thread = new Thread(ShowIdle);
            thread.Start();
        }

        /// <summary>
        /// Keeps the busy indicator for 2000 ms on its own thread before clearing it.
        /// </summary>
        private void ShowIdle()
        {
            Thread.Sleep(2000);
            SetBusy(false);
        }

        /// <summary>
        /// Completion callback for LoadFileDataStarted. It refreshes the grid bindings and clears
        /// busy, except while a stored job is shown.
        /// </summary>
        protected void LoadFileDataCompleted()
        {
            if (!skipPageEvents)
            {
                OnSyncCompleted();
            }
        }


        /// <summary>
        /// Toggles between all fields and the important fields only, and re-applies the selected
        /// mapping so the list is rebuilt. The button text then names the opposite choice.
        /// </summary>
        private void OnShowFieldsCommand()
        {
            FieldMappingManager.ShowOnlyImportantFields = !FieldMappingManager.ShowOnlyImportantFields;
            FieldMappingManager.OnSelectMapping();
            ShowFieldsText = FieldMappingManager.ShowOnlyImportantFields
                ? Dalteren.transactions.UI.WinUI.Properties.Resources.ShowAllFields
                : Dalteren.transactions.UI.WinUI.Properties.Resources.ShowImportentFields;
        }

        /// <summary>
        /// Reloads the mappings and rematches headers. Clearing MappingChanged keeps
        /// OnPageAfterChanged from refreshing a second time.
        /// </summary>
        private void OnResetMappingCommand()
        {
            RefreshMappings();
            FieldMappingManager.MappingChanged = false;
        }

        /// <summary>
        /// Returns true when the wizard may leave the mapping page. Mandatory fields are checked
        /// first; dependent fields are checked only when no mandatory field is missing. The user
        /// can confirm to go on regardless, and any exception also returns true.
        /// </summary>
        private bool ValidatePage1()
        {
            var missingFields = new List<string>();
            var missingDependentMainField = string.Empty;
            try
            {
                // Multi-line, multi-column mappings bypass every field check.
                if (FieldMappingManager.GetCurrentMapping().Type == MappingType.MULTI_LINE_MULTI_COLUMN)
                {
                    return true;
                }
                //check the "Mandatory" fields
                foreach (var mappedHeader in FieldMappingManager.MappedHeaders)
                {
                    // A mandatory line counts as mapped if it has any CustomFunction object or a
                    // header with non-empty Data. For example, mandatory lines "A" and "B" without
                    // headers give the message "A, B".
                    if (MandatoryMappingService.IsMandatory(SelectedEntity.EntityName, mappedHeader.MappingLine.Key) &&
                       (mappedHeader.CustomFunction == null))
                    {
                        if (mappedHeader.Header == null || string.IsNullOrEmpty(mappedHeader.Header.Data))
                        {
                            missingFields.Add(mappedHeader.MappingLine.Display);
                        }
                    }
                }

                // A missing mandatory field asks the user once, with IsContinue(true). A refusal
                // only sets the message, and the return at the end gives false.
                if (missingFields.Count > 0)
                {
                    if (IsContinue(true))
                    {
                        //user wants to continue with out mapping the fields
                        return true;
                    }
                    else
                    {
                        ValidationMessage = string.Format(Dalteren.transactions.UI.WinUI.Properties.Resources.MandatoryFieldError, string.Join(", ", missingFields));
                    }
                }
                else
                {
                    //check "ManDependent"
                    var depFields = DependentMandatoryMappingService.GetAllDependentFields(SelectedEntity.EntityName);
                    // A dependent field matters only when it is mapped, through a header with data
                    // or a custom function with a non-empty name. Then all of its main fields must
                    // be mapped.
                    foreach (var depField in depFields)
                    {
                        var depFieldMapped = FieldMappingManager.MappedHeaders.FirstOrDefault(x => x.MappingLine.Key == depField);

                        if (depFieldMapped != null)
                        {
                            if (depFieldMapped.CustomFunction != null && !string.IsNullOrEmpty(depFieldMapped.CustomFunction.Name) || depFieldMapped.Header !=null && !string.IsNullOrEmpty(depFieldMapped.Header.Data))

                            {
                                var mainFields = DependentMandatoryMappingService.GetAllMainFields(SelectedEntity.EntityName, depField);
                                var allUnmappedMainField = new List<string>();
                                // For example, dependent field D mapped with main fields M1 and
                                // M2, where only M1 has header data, gives a list containing M2
                                // for the message below.
                                mainFields.ForEach(mainField =>
                                {
                                    var mainFieldMapped =
                                        FieldMappingManager.MappedHeaders.FirstOrDefault(x => x.MappingLine.Key == mainField);
                                    if (mainFieldMapped.CustomFunction == null)
                                    {
                                        if (mainFieldMapped.Header == null || string.IsNullOrEmpty(mainFieldMapped.Header.Data))
                                        {
                                            allUnmappedMainField.Add(mainFieldMapped.MappingLine.Display);
                                        }
                                    }
                                });

                                if (allUnmappedMainField.Count > 0)
                                {
                                    // Answering Continue, with IsContinue(false), accepts the
                                    // unmapped main fields and leaves the page at once.
                                    if (IsContinue(false))
                                    {
                                        //user wants to continue with out mapping 
                                        return true;
                                    }
                                    missingDependentMainField = depField;

                                    ValidationMessage = string.Format(Dalteren.transactions.UI.WinUI.Properties.Resources.DependentFieldError,
                                        depFieldMapped.MappingLine.Display, string.Join(", ", allUnmappedMainField));
                                    // Stops at the first dependent field whose main fields are
                                    // incomplete, so the message names only that one.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return true;
            }
            // False if a mandatory field is missing. Otherwise true only when no dependent field
            // failed.
            return missingFields.Count == 0 ? string.IsNullOrEmpty(missingDependentMainField) : false;
        }

        private void ClearValidationMessage()
        {
            ValidationMessage = string.Empty;
        }

        /// <summary>
        /// Asks whether to go on with unmapped fields. The header and message differ for mandatory
        /// and dependent fields. OK means Continue, and Cancel means go back to the mapping.
        /// </summary>
        private bool IsContinue(bool isMandatoryField)
        {
            // No dialog in skip mode; the caller treats the answer as "review the mapping".
            if (m_trySkipMappingPage)
            {
                return false;
            }
            var alert = new UserConfirmationViewModel
            {
                Header = isMandatoryField ? Dalteren.transactions.UI.WinUI.Properties.Resources.MandatoryFields : Dalteren.transactions.UI.WinUI.Properties.Resources.AdditionalFieldsRequired,
                Message = isMandatoryField ? Dalteren.transactions.UI.WinUI.Properties.Resources.MandatoryFieldsNotMapped : Dalteren.transactions.UI.WinUI.Properties.Resources.AdditionalFieldsNotMapped,
                OKText = Dalteren.transactions.UI.WinUI.Properties.Resources.Continue,
                CancelText = Dalteren.transactions.UI.WinUI.Properties.Resources.ReviewMapping
            };
            alert.ShowDialog();
            return alert.CanContinue;
        }

        /// <summary>
        /// CanImportContinue is cleared first, so progress reports arriving during the cancel
        /// cannot overwrite the cancel message.
        /// </summary>
        public void ActionCancelled()
        {
            CanImportContinue = false;
            SyncMessage = Dalteren.transactions.UI.WinUI.Properties.Resources.CancelInProgress;
            FileImportGridManager.Cancel();
        }

        /// <summary>
        /// Builds the job context from the stored user import settings. The Invoice entity is a
        /// default that OnSyncStarted overwrites with the selected entity.
        /// </summary>
        private JobContext InitJobContext()
        {
            var jobContext = new JobContext();
            jobContext.Entity = EntityType.Invoice;
            jobContext.ImportSetting = ImportConstantHelper.GetUserImportSetting();

            if (Update)
            {
                jobContext.ImportSetting.InsertStrategy = InsertStrategy.OVERRIDE;
                jobContext.ImportSetting.ListInsertStrategy = ListInsertStrategy.UPDATE_IF_DUPLICATE;
            }


            // For mappings from MappingSourceSystem.Xero, tax codes are looked up through data
            // lookups, which ValidateTaxCodeLookup prepares.
            if (MappingConfig != null && MappingConfig.SourceSystem == MappingSourceSystem.Xero)
            {
                jobContext.SourceSystem = MappingSourceSystem.Xero;

                jobContext.ImportSetting.TaxCodeLookUpStrategy = LookUpStrategy.LOOKUP_DATA;
            }

            return jobContext;
        }

        /// <summary>
        /// Starts sending the ticked rows. It stops without sending when the import settings check
        /// fails, the tax code dialog is declined, or the user answers the date prompt with
        /// anything but "continue anyway".
        /// </summary>
        protected virtual void OnSyncStarted()
        {
            var entityType = Dalteren.transactions.UI.WinUI.Helpers.Constants.ConvertToEntity(SelectedEntity.EntityName);
            if (ImportValidationHelper.CheckImportSettings(entityType, FieldMappingManager.SelectedMapping))
            {
                var jobContext = InitJobContext();
                jobContext.Entity = entityType;
                // The log level of the job follows the main window's debug switch.
                bool debugEnabled = ServiceLocator.Current.GetInstance<MainViewModel>().DebugEnabled;
                jobContext.LogLevel = debugEnabled ? LogLevel.Debug : LogLevel.Info;

                // Sorted by the numeric value of RowNumber. For example, rows "2", "10", "9" go
                // out as 2, 9, 10, whereas string order would put "10" first. MappingConfig must
                // already be set when this runs.
                List<PRIVERIOEntity> selectedRows = SelectedFileData.Where(p => p.Selected == true).OrderBy(x => int.Parse(x.RowNumber)).ToList();
                if (MappingConfig.SourceSystem == MappingSourceSystem.Xero)
                {
                    if (!ValidateTaxCodeLookup(entityType, selectedRows))
                    {
                        return;
                    }
                }

                // SelectedFileData is reduced to the ticked rows. Their error, warning and
                // error-flag state is reset, so results from an earlier run do not carry over.
                SelectedFileData.Clear();
                foreach (var mapping in selectedRows)
                {
                    mapping.ErrorMessage = null;
                    mapping.Warnings = null;
                    mapping.Error = false;
                    SelectedFileData.Add(mapping);
                }

                string sampleDate;
                // On a failed date check the user sees a sample date and the configured format,
                // and chooses among three options.
                if (!DateValidationService.ValidateDateFields(jobContext, selectedRows, out sampleDate))
                {
                    bool isThirdOptionSelected;
                    var isContinue = GetUserConfirmation(sampleDate, jobContext.ImportSetting.DateFormat, out isThirdOptionSelected);
                    // The third option is Cancel: nothing is sent and subscribers are told.
                    if (isThirdOptionSelected)
                    {
                        DateSettingsCancelledOrOpened?.Invoke();
                        return;
                    }
                    else if (isContinue == true)
                    {
                        // OK opens the import settings with the tabs the import needs. The import
                        // does not start; the user must finish the wizard again.
                        var vm = new ImportSettingsViewModel();
                        vm.HideTabsForImport(false);
                        vm.ShowDialog();
                        DateSettingsCancelledOrOpened?.Invoke();
                        return;
                    }
                }

                // "Continue anyway" (CanContinue false) also arrives here, as does a passing date
                // check.
                IsSyncStarted = true;
                CanImportContinue = true;

                AsyncManager.RunTaskBackground(() => FileImportGridManager.SendtoQB(jobContext, selectedRows));
            }
        }

        /// <summary>
        /// Makes sure every tax code used in the rows maps to a QB tax code or a saved file lookup.
        /// If some do not, the user is asked to map them. Returns false only when that dialog
        /// declines the import.
        /// </summary>
        private bool ValidateTaxCodeLookup(EntityType entityType, List<PRIVERIOEntity> entities)
        {
            bool isExpense = EntityMetaData.IsExpenseEntity(entityType);
            bool isSales = EntityMetaData.IsSales(entityType);

            if (!isExpense && !isSales)
            {
                return true;
            }

            var taxCodeMapped = false;
            var taxMapped = false;
            var salesTaxCodeMapped = false;

            // Expense entities are checked only outside the US, where the item-line tax code and
            // sales tax code columns apply. For a US expense nothing is marked mapped, so the
            // method returns true.
            if(isExpense)
            {
                if (QBSessionManager.Country != "US")
                {
                    taxCodeMapped = MappingConfig.Lines.Where(x => x.Key == "ITEMLINE.TAXCODEREF" && x.Selected == true).FirstOrDefault() != null;
                    taxMapped = MappingConfig.Lines.Where(x => x.Key == "ITEMLINE.SALESTAXCODEREF" && x.Selected == true).FirstOrDefault() != null;
                }
            }
            else if (isSales)
            {
                // Sales entities use the line tax code column in the US and the line taxable
                // column elsewhere.
                if (QBSessionManager.Country == "US")
                {
                    salesTaxCodeMapped = MappingConfig.Lines.Where(x => x.Key == "LINETAXCODE" && x.Selected == true).FirstOrDefault() != null;
                }
                else
                {
                    salesTaxCodeMapped = MappingConfig.Lines.Where(x => x.Key == "LINETAXABLE" && x.Selected == true).FirstOrDefault() != null;
                }
            }

            if (taxCodeMapped || taxMapped || salesTaxCodeMapped)
            {
                var taxCodes = new List<string>();
                if (isExpense)
                {
                    // The rows are read as dynamic. Each row must expose the property named here,
                    // or the runtime binder throws. Codes are collected once each, and empty
                    // values are skipped.
                    foreach (dynamic entity in entities)
                    {
                        if (taxCodeMapped && !string.IsNullOrEmpty(entity.TaxCodeRef) && !taxCodes.Contains(entity.TaxCodeRef))
                        {
                            taxCodes.Add(entity.TaxCodeRef);
                        }
                        if (taxMapped && !string.IsNullOrEmpty(entity.SalesTaxCodeRef) && !taxCodes.Contains(entity.SalesTaxCodeRef))
                        {
                            taxCodes.Add(entity.SalesTaxCodeRef);
                        }
                    }
                }
                else if (isSales)
                {
                    foreach (dynamic entity in entities)
                    {
                        if (QBSessionManager.Country == "US")
                        {
                            if (!string.IsNullOrEmpty(entity.LineTaxCode) && !taxCodes.Contains(entity.LineTaxCode))
                            {
                                taxCodes.Add(entity.LineTaxCode);
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(entity.LineTaxable) && !taxCodes.Contains(entity.LineTaxable))
                            {
                                taxCodes.Add(entity.LineTaxable);
                            }
                        }
                    }
                }

                if (taxCodes.Count > 0)
                {
                    var allTaxCodes = GetAllTaxCodes();
                    // With no tax codes available from QB, the check passes without a dialog.
                    if (allTaxCodes != null && allTaxCodes.Count > 0)
                    {
                        var qbTaxCodeList = allTaxCodes.Select(x => x.Name).ToList();
                        // Lookups saved earlier for the ItemSalesTax entity count as known codes
                        // alongside the QB names.
                        var oldFileLookups = ServiceFactory.FilePersistenceService.GetFile("FileLookups", EntityType.ItemSalesTax.ToString(), typeof(List<FileLookup>)) as List<FileLookup>;
                        var lookupTaxCodeList = new List<string>();
                        if (oldFileLookups != null && oldFileLookups.Count > 0)
                        {
                            lookupTaxCodeList = oldFileLookups.Select(x => x.FileText).ToList();
                        }

                        var mappingList = qbTaxCodeList.Concat(lookupTaxCodeList).ToList();

                        // The dialog opens only when some code is neither a QB name nor a saved
                        // lookup. The collected codes are distinct, so the counts compare one for
                        // one.
                        if (taxCodes.Intersect(mappingList).Count() != taxCodes.Count())
                        {
                            var fileLookups = new List<FileLookup>();
                            var serialNo = 1;
                            // For example, codes "GST" and "X", where QB has only "GST" and no
                            // lookup exists, produce GST→GST as item 1 and X with no QB name as
                            // item 2. Serial numbers follow the order of the codes.
                            taxCodes.ForEach(x =>
                            {
                                if (qbTaxCodeList.Contains(x))
                                {
                                    fileLookups.Add(new FileLookup { FileText = x, QuickBooksName = x, SerialNO = serialNo++ });
                                }
                                else if (lookupTaxCodeList.Contains(x))
                                {
                                    // A saved lookup keeps its earlier QB name, so the user does
                                    // not have to map it again.
                                    var fileLookup = oldFileLookups.Where(y => y.FileText == x)?.FirstOrDefault();
                                    if (fileLookup != null)
                                    {
                                        fileLookups.Add(new FileLookup { FileText = x, QuickBooksName = fileLookup.QuickBooksName, SerialNO = serialNo++ });
                                    }
                                }
                                else
                                {
                                    fileLookups.Add(new FileLookup { FileText = x, SerialNO = serialNo++ });
                                }
                            });

                            var taxMappingVM = new TaxMappingViewModel(fileLookups, allTaxCodes);
                            taxMappingVM.ShowDialog();
                            return taxMappingVM.ContinueImport;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fetches the tax code list for the current country: sales tax items and groups in the US,
        /// sales tax codes elsewhere. Results are sorted by name. On an exception the error is
        /// logged and an empty list comes back.
        /// </summary>
        private List<ListEntity> GetAllTaxCodes()
        {
            List<ListEntity> listEntity = new List<ListEntity>();
            try
            {
                List<QBEntity> qBEntities = new List<QBEntity>();

                if (QBSessionManager.Country == "US")
                {
                    qBEntities.AddRange(QBGeneralService.FetchEntityList(EntityType.ItemSalesTax, null));
                    qBEntities.AddRange(QBGeneralService.FetchEntityList(EntityType.ItemSalesTaxGroup, null));
                }
                else
                {
                    qBEntities = QBGeneralService.FetchEntityList(EntityType.SalesTaxCode, null);
                }

                listEntity = qBEntities.Select(x => x as ListEntity).OrderBy(x => x.Name).ToList();
            }
            catch (Exception ex)
            {
                LOG.Error("Exception ", ex);
            }
            return listEntity;
        }

        /// <summary>
        /// Date prompt with three buttons. OK opens the import settings, Cancel means "continue
        /// anyway", and the third option cancels. OnSyncStarted branches on the two results in that
        /// order.
        /// </summary>
        bool GetUserConfirmation(string sampleDate, string dateFormat, out bool isThirdOptionSelected)
        {
            UserConfirmationViewModel alert = new UserConfirmationViewModel();
            alert.Header = Dalteren.transactions.UI.WinUI.Properties.Resources.DateFormatAlertHeader;
            alert.Message = String.Format(Dalteren.transactions.UI.WinUI.Properties.Resources.DateFormatAlertMessage, sampleDate, dateFormat);
            alert.OKText = Dalteren.transactions.UI.WinUI.Properties.Resources.OpenImportSettings;
            alert.CancelText = Dalteren.transactions.UI.WinUI.Properties.Resources.ContinueAnyway;

            alert.ThirdOptionText = Dalteren.transactions.UI.WinUI.Properties.Resources.Cancel;
            alert.ThirdOptionVisibility = Visibility.Visible;

            alert.ShowDialog();
            isThirdOptionSelected = alert.ThirdOptionSelected;
            return alert.CanContinue;
        }

        /// <summary>
        /// Called with progress counts. For example, total 200 and processed 50 give the "50 of
        /// 200" style message and a progress value of 25. Zero processed shows the validating text
        /// and keeps the last progress value.
        /// </summary>
        public void UpdateProcessDetails(double total, double processed)
        {
            if (CanImportContinue)
            {
                SyncMessage = processed == 0 ? Dalteren.transactions.UI.WinUI.Properties.Resources.Validating
                                             : string.Format(Dalteren.transactions.UI.WinUI.Properties.Resources.SyncMessageFormat, processed, total);
                if (processed != 0)
                {
                    // Total must be non-zero once processed is non-zero. A double division by zero
                    // gives infinity, which Convert.ToDecimal rejects with an OverflowException.
                    SyncProgressValue = Convert.ToDecimal((processed * 100) / total);
                }
            }
        }

        public void ClearProcessDetails()
        {
            SyncMessage = "";
        }

        /// <summary>
        /// Shared end point for loading data, replaying a job and finishing a send. It raises
        /// notices for the properties whose setters do not, runs the notifications subscribers, and
        /// clears the sync and busy states.
        /// </summary>
        public void OnSyncCompleted()
        {
            RaisePropertyChanged(() => FileData);
            RaisePropertyChanged(() => SuccessFileData);
            RaisePropertyChanged(() => ErrorFileData);
            RaisePropertyChanged(() => FileImportGridManager);

            notifications?.Invoke();

            IsSyncStarted = false;
            SetBusy(false);
        }

        /// <summary>
        /// Empties the collections in place, so controls bound to these instances stay attached.
        /// </summary>
        public void ClearAllGridData()
        {
            if (FileData != null) FileData.Clear();
            if (SuccessFileData != null) SuccessFileData.Clear();
            if (ErrorFileData != null) ErrorFileData.Clear();
            if (SelectedFileData != null) SelectedFileData.Clear();
        }

        /// <summary>
        /// Replays a stored import job in the review step. It needs a Job on FileImportGridManager
        /// and an allowed import license, and otherwise does nothing.
        /// </summary>
        public void InitializeAll(History history, int currentPage = 2)
        {
            if (FileImportGridManager.Job != null && ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
            {
                SetBusy(true);
                Update = false;
                // Both flags are set before the page and entity change, so the page handlers
                // neither re-parse the file nor ask about unmapped fields.
                skipPageEvents = true;
                m_trySkipMappingPage = true;
                var job = FileImportGridManager.Job;
                // Set before SelectedEntity, so the setter's background task sees page 2 (the
                // default) and does not reload the saved mappings.
                CurrentPage = currentPage;
                SelectedEntity = new EntityMapping { EntityName = history.Entity };
                SelectedSheetName = new FileData { Data = history.SheetName };
                FilePath = history.File;
                // The mapping stored with the job replaces the current one, so the grid shows the
                // columns the job was run with.
                MappingConfig = ServiceFactory.HistoryManager.GetHistoryMappingConfig(job.JobId) as MappingConfig;
                RaisePropertyChanged(() => CurrentPage);

                AsyncManager.RunTaskBackground(() =>
                {
                    try
                    {
                        var historyEntities = new List<PRIVERIOEntity>();
                        // Stored rows are loaded off the UI thread and appended to
                        // SelectedFileData, which is not cleared here.
                        var historyData = ServiceFactory.HistoryManager.GetHistoryData(job.JobId);
                        if (historyData != null)
                        {
                            // Stored history rows are expected to be PRIVERIOEntity items. Any other
                            // item makes the cast throw, and the error is logged below.
                            historyEntities = (historyData as IEnumerable).Cast<PRIVERIOEntity>().ToList();
                        }

                        if (SelectedFileData != null)
                        {
                            foreach (var entity in historyEntities)
                            {
                                SelectedFileData.Add(entity);
                            }
                        }

                        FileImportGridManager.History = history;
                        if (historyData != null)
                        {
                            FileImportGridManager.LoadJobData();
                        }

                        // The mapping is selected and the bindings refreshed on the UI thread.
                        // OnSyncCompleted also clears the busy indicator set at the start.
                        UIManager.RunTaskInUIBackground(() =>
                        {
                            if (MappingConfig != null)
                            {
                                FieldMappingManager.SelectedMapping = MappingConfig;
                            }
                            OnSyncCompleted();
                            m_trySkipMappingPage = false;
                        });
                    }
                    catch (Exception ex)
                    {
                        // On failure only the busy indicator is cleared and the error is logged;
                        // the wizard stays on the page set above.
                        UIManager.RunTaskInUIBackground(() =>
                        {
                            SetBusy(false);
                        });
                        LOG.Error("Error while loading job data ", ex);
                    }
                });
            }
        }

        #endregion Methods

        /// <summary>
        /// Invoked by OnSyncCompleted; ClearEvents detaches every subscriber.
        /// </summary>
        public event OnDataChangeNotification notifications;

        /// <summary>
        /// Returns whether the wizard may move in the given direction. A failed license check
        /// blocks every move. Busy is set here and cleared in each branch.
        /// </summary>
        public bool OnPageChanging(WizardDirection direction)
        {
            if (ExcelTransactionsLicenseManager.AlertLicenseExceedLimit(JobType.IMPORT))
            {
                SetBusy(true);
                // Forward from page 1: the single sheet is selected, and FilePath, SelectedEntity
                // and SelectedSheetName are validated. Headers load only when there are no errors,
                // the license allows the import and a mapping is selected.
                if (direction == WizardDirection.Forward && CurrentPage == 1)
                {
                    // Move from  1 page to 2nd page will come here.
                    m_trySkipMappingPage = false;
                    if (AllSheets != null && AllSheets.Count == 1)
                    {
                        SelectedSheetName = AllSheets[0];
                    }
                    Validate(() => FilePath, FilePath);
                    Validate(() => SelectedEntity, SelectedEntity);
                    Validate(() => SelectedSheetName, SelectedSheetName);

                    if (errorMessages.Count == 0)
                    {
                        // Header generation is turned off each time this step passes, so an
                        // earlier choice does not carry into the next parse.
                        FieldMappingManager.GenerateHeaders = false;
                        ExcelTransactionsLicenseManager.AlertLicenseLimit(JobType.IMPORT);
                        if (ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
                        {
                            if (FieldMappingManager.SelectedMapping != null)
                            {
                                FieldMappingManager.LoadHeaders();
                            }
                        }
                    }
                    SetBusy(false);
                }
                else if (direction == WizardDirection.Forward && CurrentPage == 2)
                {
                    // Move from  2 page to 3rd page will come here.
                    SetBusy(false);
                    // Forward from page 2: skip mode passes at once; otherwise ValidatePage1
                    // decides, possibly after asking the user.
                    return m_trySkipMappingPage || ValidatePage1();
                }
                else if (direction == WizardDirection.Backward && CurrentPage == 1)
                {
                    // Backward from page 1 empties the grids. The mapping is reloaded only when no
                    // headers have been loaded yet.
                    ClearAllGridData();
                    SetBusy(false);
                    if (FieldMappingManager.Headers == null || FieldMappingManager.Headers.Count == 0)
                    {
                        FieldMappingManager.LoadMapping();
                    }
                }
                else
                {
                    SetBusy(false);
                    // other case like direction == WizardDirection.Forward && CurrentPage == 3) will come here.
                }

                if (direction == WizardDirection.Forward && CurrentPage == 1)
                {
                    //hack - To Show error message, we need to set the filed path because when we are selecting brows then its setting the path.
                    RaisePropertyChanged(() => FilePath);
                    // Forward from page 1 is blocked while any validation error remains. All other
                    // moves that reach this point are allowed.
                    return errorMessages.Count == 0;
                }
                return true;
            }
            return false;
        }

        public void OnPageChanged(WizardDirection direction)
        {
        }

        /// <summary>
        /// GetInvocationList returns a copy of the delegate array, so removing each subscriber
        /// while looping over it is allowed. Afterwards notifications is null.
        /// </summary>
        public void ClearEvents()
        {
            if (notifications != null)
            {
                foreach (var del in notifications.GetInvocationList())
                {
                    notifications -= del as OnDataChangeNotification;
                }
            }
        }

        public void OnPageAfterChanged()
        {
            // On page 1, the mappings are refreshed when none is selected or the selection
            // changed, and only if the license allows the import.
            if ((FieldMappingManager.SelectedMapping == null || FieldMappingManager.MappingChanged)
                && CurrentPage == 1 && ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
            {
                RefreshMappings();
                //switching back to grid from Review & import by changing the selecting Mapping, IsMappingChanged will be true.
                FieldMappingManager.MappingChanged = false;
            }
            else if (CurrentPage == 2 && ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
            {
                // On page 2 the file is parsed in the background, with LoadFileDataCompleted as
                // the completion step, while busy is shown.
                SetBusy(true);
                RunTaskInBackground(LoadFileDataStarted, LoadFileDataCompleted);
            }
            // Validation text from the mapping page stays only while the user is on page 1.
            if (CurrentPage != 1)
            {
                ClearValidationMessage();
            }
        }

        /// <summary>
        /// Finish button of the wizard; starts the send of the ticked rows.
        /// </summary>
        public void OnFinishImport()
        {
            OnSyncStarted();
        }


        /// <summary>
        /// Reloads the mappings in the background and then matches their headers to the file, as
        /// one chained task queued from the UI scheduler.
        /// </summary>
        public void RefreshMappings()
        {
            UIManager.RunTaskInUIBackground(100, () =>
            {
                RunTaskInBackground(FieldMappingManager.LoadMapping, FieldMappingManager.LoadMappingHeadersMatch);
            });
        }
    }
}
