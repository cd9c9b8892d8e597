/*
 * Runs a three-step import wizard. The user picks a file, an entity and a sheet, then reviews the
 * field mapping, then reviews the parsed rows and sends the selected ones. Browsing reads the
 * file's sheets on a background task and checks import history for a file of the same name. The
 * page-change hooks validate the required inputs and the mandatory and dependent mapped fields,
 * and entering page 2 loads rows through MappingService in the background. Finishing filters the
 * selected rows, validates dates and, for BILL_QUICK mappings, tax codes, before
 * FileImportGridManager.SendtoQB runs; InitializeAll instead restores a past job from history and
 * bypasses the normal page loading.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.DataAnnotations;

using Microsoft.Win32;
using CommonServiceLocator;

using GalaSoft.MvvmLight.Command;

using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.Wizard;

using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Parser;
using Dalteren.Mapping;

using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;

using Dalteren.transactions.UI.WinUI.Properties;

using Dalteren.transactions.UI.WinUI.StaticData;


namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// View model for the import wizard. It relies on ViewModelBaseEx for Set, Validate with its
    /// errorMessages list, SetBusy, SyncMessage and the background-task helpers used throughout.
    /// The two managers it creates receive this instance and share its state.
    /// </summary>
    public class ImportViewModel : ViewModelBaseEx
    {
        #region variables

        /// <summary>
        /// Used for the two logged failures here: fetching tax items and reloading a previous job.
        /// </summary>
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportViewModel));

        /// <summary>
        /// Raised when the date-format prompt in OnSyncStarted ends the import, either through its
        /// cancel option or after the import settings dialog it opens is closed.
        /// </summary>
        public event Action DateSettingsCancelledOrOpened;
        public delegate void OnDataChangeNotification();
        /// <summary>
        /// Invoked at the end of OnSyncCompleted; ClearEvents detaches every subscriber.
        /// </summary>
        public event OnDataChangeNotification notifications;

        private RadDesktopAlertManager manager;

        /// <summary>
        /// Set by NotifyUserIfFileAlreadyImported to a "file found" text when history has a
        /// matching import, or to empty otherwise.
        /// </summary>
        private string m_fileFoundText;
        private string m_loadingSheetText;
        private string m_showFieldsText;
        private string m_validationMessage;

        private Visibility m_sheetControlsVisibility;
        private Visibility m_reviewControlVisibility;
        private Visibility m_warningsVisibility;

        /// <summary>
        /// True while going straight to the review page (OnMoveToReviewPageCommand, InitializeAll).
        /// While it is set, IsContinue returns false without a dialog, and a Next from page 2 in
        /// OnPageChanging skips ValidatePage1.
        /// </summary>
        private bool m_trySkipMappingPage;

        private string filePath;

        private EntityMapping selectedEntity;
        private FileData selectedSheetName;

        private MappingConfig m_mappingConfig;
 
        /// <summary>
        /// Wizard page index as used here: 1 is the mapping step and 2 is the review step, where
        /// file rows are loaded.
        /// </summary>
        private int currentPage;
        private bool isSyncStarted;
        private bool m_canImportContinue;
        /// <summary>
        /// Set by InitializeAll so that LoadFileDataStarted and LoadFileDataCompleted do nothing
        /// while a restored job is shown. Only Clear resets it.
        /// </summary>
        private bool skipPageEvents;

        private PRIVERIOEntity m_selectedErrorMessage;
        private PRIVERIOEntity m_selectedSuccessMessage;

        /// <summary>
        /// Percentage from 0 to 100 computed by UpdateProcessDetails.
        /// </summary>
        private decimal syncProgressValue;
        #endregion

        #region constructor
        /// <summary>
        /// Order matters here. The managers are created before the commands that bind to
        /// FieldMappingManager methods, because those method groups need a non-null instance. The
        /// grid collections other than SelectedFileData stay null until they are loaded.
        /// </summary>
        public ImportViewModel()
        {
            manager = new RadDesktopAlertManager();
            m_fileFoundText = string.Empty;
            m_loadingSheetText = string.Empty;
            m_sheetControlsVisibility = Visibility.Collapsed;
            m_reviewControlVisibility = Visibility.Collapsed;
            m_warningsVisibility = Visibility.Collapsed;
            m_canImportContinue = true;
            // LoadEntities is virtual and runs inside this base constructor, so an override runs
            // before any field initializers or constructor body of a derived class.
            LoadEntities();

            AllSheets = new ObservableCollection<FileData>();

            // Each manager receives this view model and reads and writes its properties, such as
            // SelectedEntity, FilePath and the grid collections.
            FieldMappingManager = new FieldMappingManager(this);
            FileImportGridManager = new FileImportGridManager(this);
            Steps = new ObservableCollection<string>();
            AddSteps();
            BrowseCommand = new RelayCommand(OnBrowseCommand);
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
            UndoCommand = new RelayCommand<History>(OnUndoCommand);
            WarningCommand = new RelayCommand<PRIVERIOEntity>(OnWarningCommand);
            ViewErrorMessageCommand = new RelayCommand(OnViewErrorMessageCommand);
            ViewWarningMessageCommand = new RelayCommand(OnViewWarningMessageCommand);
            HelpCommand = new RelayCommand(OnHelpCommand);
            SelectedFileData = new ObservableCollection<PRIVERIOEntity>();
            manager = new RadDesktopAlertManager(AlertScreenPosition.BottomRight);
            ShowFieldsText = Resources.ShowImportentFields;
            m_validationMessage = string.Empty;
            // At this point SelectedFileData is the only grid collection that exists, so this call
            // only clears that one.
            ClearAllGridData();
        }
        #endregion

        #region events triggered on page load
        protected virtual void LoadEntities()
        {
            // The second OrderBy becomes the primary key, so entities are grouped by TxnOrList in
            // descending order. Because Enumerable ordering is stable, the name order from the
            // first OrderBy survives inside each group.
            AllEntities = new ObservableCollection<EntityMapping>(StaticDataProvider.Instance.Entities.ToEntityMapping().OrderBy(x => x.EntityName).OrderByDescending(y => y.TxnOrList));
        }

        /// <summary>
        /// One title per wizard page, in page order.
        /// </summary>
        protected virtual void AddSteps()
        {
            Steps.Add(Resources.ImportStep1Title);
            Steps.Add(Resources.ImportStep2Title);
            Steps.Add(Resources.ImportStep3Title);
        }

        /// <summary>
        /// Resets the wizard for a new import. FilePath is not cleared, so LoadSheets reloads the
        /// sheets of the file that is still set, or empties the list if there is none. The sheet
        /// controls are shown again and all selections, grid data and saved-mapping lists are
        /// dropped.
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
            // This assigns the field directly, so bound views of FileFoundText get no change
            // notification from this line.
            m_fileFoundText = string.Empty;
            skipPageEvents = false;
            FieldMappingManager.SelectedMapping = null;
            FieldMappingManager.ApplicableSavedMappings.Clear();
            FileImportGridManager.Clear();
        }

        #endregion
        #region properties

        public ObservableCollection<string> Steps { get; private set; }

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

        public FieldMappingManager FieldMappingManager { get; private set; }

        public FileImportGridManager FileImportGridManager { get; private set; }
        
        /// <summary>
        /// The Required attributes on FilePath, SelectedEntity and SelectedSheetName are checked by
        /// the Validate calls in OnPageChanging and OnMoveToReviewPageCommand, which add to
        /// errorMessages.
        /// </summary>
        [Required(ErrorMessageResourceName = "FieldRequired", ErrorMessageResourceType = typeof(Resources))]
        [Display(Name = "File", ResourceType = typeof(Resources))]
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                Set<string>(() => this.FilePath, ref this.filePath, value);
            }
        }

        public string FileFoundText
        {
            get
            {
                return m_fileFoundText;
            }
            set
            {
                Set<string>(() => this.FileFoundText, ref m_fileFoundText, value);
            }
        }

        public string ShowFieldsText
        {
            get
            {
                return m_showFieldsText;
            }
            set
            {
                Set<string>(() => this.ShowFieldsText, ref m_showFieldsText, value);
            }
        }

        public string ValidationMessage
        {
            get
            {
                return m_validationMessage;
            }
            set
            {
                Set<string>(() => this.ValidationMessage, ref m_validationMessage, value);
            }
        }

        [Required(ErrorMessageResourceName = "FieldRequired", ErrorMessageResourceType = typeof(Resources))]
        [Display(Name = "Entity", ResourceType = typeof(Resources))]
        public EntityMapping SelectedEntity
        {
            get
            {
                return selectedEntity;
            }
            set
            {
                Set<EntityMapping>(() => this.SelectedEntity, ref selectedEntity, value);
                // The main window title follows the chosen entity; a null entity leaves the title
                // unchanged.
                if (SelectedEntity != null)
                    ServiceLocator.Current.GetInstance<MainViewModel>().SetAppTitle(SelectedEntity.EntityName);
                // The CurrentPage check runs inside the delayed task, so it reads the page at run
                // time. InitializeAll sets CurrentPage to 2 before it sets SelectedEntity, which
                // skips this load on the review page.
                AsyncManager.RunTaskBackground(10, () => { if (CurrentPage != 2)FieldMappingManager.LoadApplicableSavedMappings(selectedEntity); });
            }
        }

        [Required(ErrorMessageResourceName = "FieldRequired", ErrorMessageResourceType = typeof(Resources))]
        [Display(Name = "Sheet", ResourceType = typeof(Resources))]
        public FileData SelectedSheetName
        {
            get
            {
                return selectedSheetName;
            }
            set
            {
                Set<FileData>(() => this.SelectedSheetName, ref selectedSheetName, value);
            }
        }

        public ObservableCollection<EntityMapping> AllEntities { get; set; }

        public MappingConfig MappingConfig
        {
            get
            {
                return m_mappingConfig;
            }
            set
            {
                Set<MappingConfig>(() => this.MappingConfig, ref m_mappingConfig, value);
            }
        }

        private ObservableCollection<FileData> m_allSheets;
        public ObservableCollection<FileData> AllSheets
        {
            get
            {
                return m_allSheets;
            }
            set
            {
                Set<ObservableCollection<FileData>>(() => this.AllSheets, ref m_allSheets, value);
            }
        }

        public int CurrentPage
        {
            get
            {
                return currentPage;
            }

            set
            {
                Set<int>(() => this.CurrentPage, ref currentPage, value);
            }
        }

        public Visibility SheetControlsVisibility
        {
            get
            {
                return m_sheetControlsVisibility;
            }
            set
            {
                Set<Visibility>(() => this.SheetControlsVisibility, ref m_sheetControlsVisibility, value);
            }
        }

        public Visibility ReviewControlVisibility
        {
            get
            {
                return m_reviewControlVisibility;
            }
            set
            {
                Set<Visibility>(() => this.ReviewControlVisibility, ref m_reviewControlVisibility, value);
            }
        }

        public PRIVERIOEntity SelectedErrorMessage
        {
            get
            {
                return m_selectedErrorMessage;
            }
            set
            {
                Set<PRIVERIOEntity>(() => this.SelectedErrorMessage, ref m_selectedErrorMessage, value);
            }
        }

        public PRIVERIOEntity SelectedSuccessMessage
        {
            get
            {
                return m_selectedSuccessMessage;
            }
            set
            {
                Set<PRIVERIOEntity>(() => this.SelectedSuccessMessage, ref m_selectedSuccessMessage, value);
            }
        }

        /// <summary>
        /// When true, InitJobContext switches the insert strategies to OVERRIDE and
        /// UPDATE_IF_DUPLICATE. InitializeAll resets it to false.
        /// </summary>
        private bool m_update;
        public bool Update
        {
            get
            {
                return m_update;
            }
            set
            {
                Set<bool>(() => this.Update, ref m_update, value);
            }
        }

        /// <summary>
        /// Rows parsed from the file with the current mapping, filled by LoadFileDataStarted.
        /// Without a Licensed subscription it holds at most 50 rows.
        /// </summary>
        public ObservableCollection<PRIVERIOEntity> FileData { get; set; }

        /// <summary>
        /// The rows sent by OnSyncStarted, reduced to the ticked rows, or the rows restored from
        /// history by InitializeAll.
        /// </summary>
        public ObservableCollection<PRIVERIOEntity> SelectedFileData { get; set; }

        public ObservableCollection<PRIVERIOEntity> ErrorFileData { get; set; }

        public ObservableCollection<PRIVERIOEntity> SuccessFileData { get; set; }

        public ICommand SaveMapping { get; private set; }

        public ICommand DeleteMapping { get; private set; }

        public ICommand DownloadCommand { get; private set; }

        public ICommand HelpCommand { get; private set; }

        public Visibility WarningsVisibility
        {
            get
            {
                return m_warningsVisibility;
            }
            set
            {
                Set<Visibility>(() => this.WarningsVisibility, ref m_warningsVisibility, value);
            }
        }

        public bool IsSyncStarted
        {
            get
            {
                return isSyncStarted;
            }
            set
            {
                Set<bool>(() => this.IsSyncStarted, ref isSyncStarted, value);
            }
        }

        private bool m_isFileProcessing = false;
        /// <summary>
        /// The setter raises no change notification, so OnBrowseCommand calls RaisePropertyChanged
        /// itself after each assignment.
        /// </summary>
        public bool IsFileProcessing
        {
            get
            {
                return m_isFileProcessing;
            }
            set
            {
                m_isFileProcessing = value;
            }
        }

        /// <summary>
        /// Cleared by ActionCancelled. UpdateProcessDetails reads the backing field and stops
        /// updating progress once it is false.
        /// </summary>
        public bool CanImportContinue
        {
            get
            {
                return m_canImportContinue;
            }
            set
            {
                Set<bool>(() => this.CanImportContinue, ref m_canImportContinue, value);
            }
        }

        public decimal SyncProgressValue
        {
            get
            {
                return syncProgressValue;
            }
            set
            {
                Set<decimal>(() => this.SyncProgressValue, ref syncProgressValue, value);
            }
        }
        #endregion

        #region page events
        /// <summary>
        /// Returns false to keep the wizard on its page. Each branch pairs the direction with
        /// CurrentPage. Next at 1 checks the file-step inputs, Next at 2 checks the mapping, and
        /// Back at 1 clears the review rows. The busy flag is raised first, and every branch lowers
        /// it again.
        /// </summary>
        public bool OnPageChanging(WizardDirection direction)
        {
            // When the license limit is exceeded the method returns before SetBusy, so there is no
            // busy state to undo.
            bool ok = ExcelTransactionsLicenseManager.AlertLicenseExceedLimit(JobType.IMPORT);
            if (!ok)
                return false;
            SetBusy(true);
            if (direction == WizardDirection.Next && CurrentPage == 1)
            {
                m_trySkipMappingPage = false;
                // With a one-sheet file the sheet controls may be hidden, so that sheet is
                // selected here to let the Required check pass.
                if (AllSheets != null && AllSheets.Count == 1) SelectedSheetName = AllSheets[0];
                Validate<string>(() => FilePath, FilePath);
                Validate<EntityMapping>(() => SelectedEntity, SelectedEntity);
                Validate<FileData>(() => SelectedSheetName, SelectedSheetName);
                // errorMessages is filled by the three Validate calls above. Headers are prepared
                // only when all three passed, and only if a saved mapping has already been chosen.
                if (errorMessages.Count == 0)
                {
                    FieldMappingManager.GenerateHeaders = false;
                    ExcelTransactionsLicenseManager.AlertLicenseLimit(JobType.IMPORT);
                    if (ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
                    {
                        if (FieldMappingManager.SelectedMapping != null)
                            FieldMappingManager.LoadHeaders();
                    }
                }
                SetBusy(false);
            }
            else if (direction == WizardDirection.Next && CurrentPage == 2)
            {
                SetBusy(false);
                // ValidatePage1 may show a confirmation dialog and sets ValidationMessage on
                // failure. The direct-to-review path has already validated, so it returns true.
                if (!m_trySkipMappingPage)
                    return ValidatePage1();
                else
                    return true;
            }
            else if (direction == WizardDirection.Back && CurrentPage == 1)
            {
                // Going back to the mapping page discards the review rows. The mapping is reloaded
                // only if no headers are held.
                ClearAllGridData();
                SetBusy(false);
                if (FieldMappingManager.Headers == null || FieldMappingManager.Headers.Count == 0)
                    FieldMappingManager.LoadMapping();
            }
            else
            {
                SetBusy(false);
            }
            // This repeats the first branch's condition, so after that branch runs the FilePath
            // notification refreshes its validation display. The result then reflects the Validate
            // errors, for example false when no entity was chosen.
            if (direction == WizardDirection.Next && CurrentPage == 1)
            {
                RaisePropertyChanged(() => this.FilePath);
                return errorMessages.Count == 0;
            }
            return true;
        }

        public void OnPageChanged(WizardDirection direction)
        {
        
        }

        /// <summary>
        /// Each delegate in the invocation list is removed one at a time. Once the loop ends,
        /// notifications has no subscribers.
        /// </summary>
        public void ClearEvents()
        {
            if (notifications != null)
            {
                Delegate[] clientList = notifications.GetInvocationList();

                for (int i = 0; i < clientList.Length; i++)
                {
                    notifications -= clientList[i] as OnDataChangeNotification;
                }
            }
        }

        /// <summary>
        /// Runs after a page switch. On page 1, mappings are reloaded only when none is selected or
        /// the current one changed. On page 2, file rows are parsed in the background, with
        /// LoadFileDataCompleted as the follow-up. On any other page, the mapping validation
        /// message is hidden.
        /// </summary>
        public void OnPageAfterChanged()
        {
            if (FieldMappingManager.SelectedMapping == null || FieldMappingManager.MappingChanged)
            {
                if (CurrentPage == 1 && ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
                {
                    RefreshMappings();
                    FieldMappingManager.MappingChanged = false;
                }
            }
            
            if (CurrentPage == 2 && ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
            {
                SetBusy(true);
                RunTaskInBackground(LoadFileDataStarted, LoadFileDataCompleted);
            }

            if (CurrentPage != 1)
                ClearValidationMessage(); // this is required on moving from page2 to page1
        }

        public void OnFinishImport()
        {
            // The finish action of the wizard starts the send through the overridable
            // OnSyncStarted.
            OnSyncStarted();
        }
        #endregion

        #region events of user
        
        /// <summary>
        /// After a delay of 100 on the UI side, this runs LoadMapping in the background and then
        /// LoadMappingHeadersMatch as its completion step, so headers are matched only after the
        /// mapping has loaded.
        /// </summary>
        public void RefreshMappings()
        {
            UIManager.RunTaskInUIBackground(100, () => { RunTaskInBackground(FieldMappingManager.LoadMapping, FieldMappingManager.LoadMappingHeadersMatch); });
        }

        /// <summary>
        /// Opens an entity-specific help address from Constants when an entity with a non-empty
        /// name is selected, and the general LearnMoreURL otherwise; Process.Start hands the
        /// address to the shell.
        /// </summary>
        private void OnHelpCommand()
        {
            string url;
            if(SelectedEntity != null && (!string.IsNullOrEmpty(SelectedEntity.EntityName)))
            {
                url = Constants.GetEntityURL(SelectedEntity.EntityName); 
            }
            else
                url = Resources.LearnMoreURL;
            Process.Start(new System.Diagnostics.ProcessStartInfo(url));
        }

        /// <summary>
        /// Switches the main view to the Delete page and passes the history record to
        /// DeleteViewModel.OnDetail. If the view that ends up selected is not a DeleteViewModel,
        /// nothing further happens.
        /// </summary>
        private void OnUndoCommand(History history)
        {
            MainViewModel main = ServiceLocator.Current.GetInstance<MainViewModel>();
            main.OnNavigateTo(NavigationType.Delete);
            DeleteViewModel deleteModel = main.SelectedViewModel as DeleteViewModel;
            deleteModel?.OnDetail(history);
        }

        /// <summary>
        /// Collects every row with at least one warning, error rows first and then success rows.
        /// Whatever row the dialog reports as selected becomes the selection in both result grids.
        /// </summary>
        private void OnViewWarningMessageCommand()
        {
            List<PRIVERIOEntity> warningList = new List<PRIVERIOEntity>();
            warningList.AddRange(ErrorFileData.Where(x => x.Warnings != null && x.Warnings.Count > 0));
            warningList.AddRange(SuccessFileData.Where(x => x.Warnings != null && x.Warnings.Count > 0));
            WarningMessageViewModel viewModel = new WarningMessageViewModel(warningList);
            viewModel.ShowDialog();
            SelectedErrorMessage = viewModel.SelectedPRIVERIOEntity;
            SelectedSuccessMessage = viewModel.SelectedPRIVERIOEntity;
        }

        private void OnViewErrorMessageCommand()
        {
            // Only error rows that carry a non-empty message are listed.
            ErrorMessageViewModel viewModel = new ErrorMessageViewModel(ErrorFileData.Where(x => x.ErrorMessage != null 
                && !string.IsNullOrEmpty(x.ErrorMessage.Message)).ToList());
            viewModel.ShowDialog();
            SelectedErrorMessage = viewModel.SelectedPRIVERIOEntity;
        }

        /// <summary>
        /// Rows without warnings, or a null row, open no dialog.
        /// </summary>
        private void OnWarningCommand(PRIVERIOEntity entity)
        {
            if (entity != null && entity.Warnings != null && entity.Warnings.Count > 0)
            {
                WarningListViewModel viewModel = new WarningListViewModel(entity.Warnings);
                viewModel.ShowDialog();
            }
        }

        private void OnClearPreviousJobCommand() // clears the reivew grid data as current job is completed
        {
            // InitializeAll only acts when Job is set, so after this a later reload call does
            // nothing until a new job is assigned.
            FileImportGridManager.Job = null;
        }

        /// <summary>
        /// Goes directly from the first step to review, skipping the mapping page. It runs the same
        /// input checks as a Next from page 1, loads the saved headers and matches them with the
        /// file. Then ValidatePage1 runs without prompting because m_trySkipMappingPage is set. If
        /// the check passes the wizard jumps to page 2; otherwise it lands on the mapping page with
        /// the validation message shown.
        /// </summary>
        private void OnMoveToReviewPageCommand()
        {
            bool ok = ExcelTransactionsLicenseManager.AlertLicenseExceedLimit(JobType.IMPORT);
            if (ok)
            {
                m_trySkipMappingPage = true;
                if (AllSheets != null && AllSheets.Count == 1) 
                    SelectedSheetName = AllSheets[0];
                Validate<string>(() => FilePath, FilePath);
                Validate<EntityMapping>(() => SelectedEntity, SelectedEntity);
                Validate<FileData>(() => SelectedSheetName, SelectedSheetName);
                if (errorMessages.Count == 0)
                {
                    FieldMappingManager.LoadHeaders();
                    FieldMappingManager.MatchHeadersWithCurrentFile();
                    if (ValidatePage1())
                        CurrentPage = 2;
                    else
                        CurrentPage = 1;
                }
                // The flag is reset whether or not validation passed, so later ordinary page moves
                // prompt again.
                m_trySkipMappingPage = false;
            }
        }

        /// <summary>
        /// Lets the user pick a single file and rejects extensions outside the supported list. It
        /// then starts three pieces of work: loading the mapping, reading the sheets and checking
        /// the import history. Each runs on its own task or delayed call, and this method does not
        /// wait for them.
        /// </summary>
        private void OnBrowseCommand()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.ShowReadOnly = true;
            openFileDialog.Filter = Resources.DalteRenExcelFilter;
            openFileDialog.Filter = Resources.QBExcelFilter;
            openFileDialog.FilterIndex = 0;
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == true && openFileDialog.FileNames.Count() > 0)
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(openFileDialog.FileName);
                string ext = fileInfo.Extension.ToLower();
                // The extension is compared in lower case. A file with no extension passes this
                // check.
                if (ext != FILETYPE.EXT_XLS && ext != FILETYPE.EXT_XLSX && ext != FILETYPE.EXT_CSV && ext != FILETYPE.EXT_TXT && ext != FILETYPE.EXT_IIF && ext != FILETYPE.EXT_ACCESS_1 && ext != FILETYPE.EXT_ACCESS_2 && ext != FILETYPE.EXT_ODS && ext != FILETYPE.EXT_OFX && ext != FILETYPE.EXT_QFX && ext != "")
                {
                    UIManager.ShowPopupAlert(Resources.NotValidFileType, Resources.NotValidFileTypeMessage);
                    return;
                }
                // Set before the mapping load is scheduled, so LoadMapping sees whether the file
                // is IIF.
                FieldMappingManager.LoadIIF = (ext == FILETYPE.EXT_IIF);
                UIManager.RunTaskInUIBackground(100, () => { RunTaskInBackground(FieldMappingManager.LoadMapping, OnLoadCompleted); });
                FilePath = openFileDialog.FileName;
                IsFileProcessing = true;
                RaisePropertyChanged(() => this.IsFileProcessing);
                // With one sheet, that sheet is selected, the sheet picker is hidden, and if
                // exactly one saved mapping applies the wizard jumps to the mapping page. With
                // several sheets, the picker is shown only for XLS, XLSX and Access files; every
                // other case hides it.
                AsyncManager.RunTaskBackground(() =>
                {
                    LoadSheets();
                    if (AllSheets.Count == 1)
                    {
                        SelectedSheetName = AllSheets[0];
                        SheetControlsVisibility = Visibility.Collapsed;
                        if (FieldMappingManager.ApplicableSavedMappings.Count == 1)
                            CurrentPage = 1;
                    }
                    else if (AllSheets.Count > 1 && (ext == FILETYPE.EXT_XLS || ext == FILETYPE.EXT_XLSX || ext == FILETYPE.EXT_ACCESS_1 || ext == FILETYPE.EXT_ACCESS_2))
                    {
                        SheetControlsVisibility = Visibility.Visible;
                    }
                    else
                    {
                        SheetControlsVisibility = Visibility.Collapsed;
                    }
                    // These values were changed on the background task, so their notifications are
                    // raised explicitly once the work is done.
                    IsFileProcessing = false;
                    RaisePropertyChanged(() => this.AllSheets);
                    RaisePropertyChanged(() => this.IsFileProcessing);
                    RaisePropertyChanged(() => this.SelectedSheetName);
                });
                AsyncManager.RunTaskBackground(() => { NotifyUserIfFileAlreadyImported(); });
            }
        }
        
        /// <summary>
        /// Opens the sample templates location under the installation folder through the shell.
        /// </summary>
        private void OnSampleTemplateCommand()
        {
            Process.Start(new ProcessStartInfo(ServiceFactory.InstallationPath + @"\" + Resources.SampleTemplatesPath));
        }

        /// <summary>
        /// Takes the text after the last backslash of FilePath and looks for it with Contains in
        /// the File of every IMPORT or UPSSTORE history entry. For example "a.xlsx" is also found
        /// inside a stored path ending in "data.xlsx". The search stops at the first match.
        /// </summary>
        private void NotifyUserIfFileAlreadyImported()
        {
            string name = FilePath.Split('\\').Last();
            List<History> list = ServiceFactory.HistoryManager.GetAll()?.Where(x => x.Action == HistoryAction.IMPORT || x.Action == HistoryAction.UPSSTORE).ToList();
            if (list != null)
            {
                foreach (History history in list)
                {
                    if (history.File.Contains(name))
                    {
                        FileFoundText = Strings.File + Strings.space + Strings.Found + Strings.Comma;
                        return;
                    }
                }
            }
            // Reached when history is null or has no match, so an earlier "found" text is cleared.
            FileFoundText = string.Empty;
        }

        private void OnLoadCompleted()
        {
            // Completion step for the mapping load started in OnBrowseCommand.
            SetBusy(false);
        }
        /// <summary>
        /// The command parameter must be an Image whose DataContext is the row. It opens the
        /// connection held by QBService.QBSessionManager, then displays the transaction by the
        /// row's Id.
        /// </summary>
        public void OnShowTransaction(object obj)
        {
            Image image = obj as Image;
            PRIVERIOEntity entity = (PRIVERIOEntity)image.DataContext;

            QBService.QBSessionManager.OpenQBConnection();
            // Bill payment, bank statement, credit card statement and item rows take their type
            // from the row object itself. All other rows use the type of the entity selected in
            // the wizard.
            EntityType entityType = (entity is BillPaymentEntity || entity is BankStatementEntity || entity is CreditCardStatementEntity || entity is ItemEntity) ? Constants.ConvertToEntity(entity) : Constants.ConvertToEntity(SelectedEntity.EntityName);
            QBService.QBGeneralService.DisplayTxn(entity.Id, entityType);
        }

        private void OnOpenSettings()
        {
            // Opens the import settings dialog modally with all its tabs, unlike the date prompt
            // in OnSyncStarted, which calls HideTabsForImport first.
            ImportSettingsViewModel viewModel = new ImportSettingsViewModel();
            viewModel.ShowDialog();
        }
        #endregion

        #region private functions

        /// <summary>
        /// Reads the sheet list of FilePath through the parser that FileParserFactory picks for the
        /// request. An empty path yields an empty list without parsing. Workbook and Access files
        /// leave the sheet choice to the user. Every other type selects its first sheet, so
        /// single-table formats such as CSV need no choice.
        /// </summary>
        private void LoadSheets()
        {
            if (string.IsNullOrEmpty(FilePath))
            {
                AllSheets = new ObservableCollection<FileData>();
                return;
            }

            List<FileData> tempSheets = new List<FileData>();
            FileParserRequest request = new FileParserRequest();
            request.Path = FilePath;
            FileParser parser = FileParserFactory.GetParser(request);
            foreach (var sheet in parser.GetSheets(request))
                tempSheets.Add(sheet);

            AllSheets = new ObservableCollection<FileData>(tempSheets);
                
            switch (FileUtil.GetFileType(request))
            {
                case FileType.XLS:
                    break;
                case FileType.XLSX:
                    break;
                case FileType.MS_ACCESS:
                    break;
                default:
                    if (AllSheets.Count > 0)
                        SelectedSheetName = AllSheets[0];
                    break;
            }
            RaisePropertyChanged(() => this.AllSheets);
            RaisePropertyChanged(() => this.SelectedSheetName);
            // A file that yields no sheets produces an error alert, shown on the UI thread because
            // this can run on a background task.
            if(tempSheets == null || tempSheets.Count == 0)
                ExecuteForUI(() => { UIManager.ShowPopupAlert(Resources.Error, Resources.InvalidFile); });
        }

        /// <summary>
        /// Background step of entering the review page. It takes the current mapping and stores it
        /// under the selected mapping's name. It then reads the user's import settings, forcing
        /// GenerateHeaders on when the mapping manager asks for it, and parses the rows. A
        /// NotSupportedException clears the busy state and shows its message. Other exceptions are
        /// not caught here.
        /// </summary>
        protected void LoadFileDataStarted()
        {
            if (skipPageEvents)
                return;
            try
            {
                MappingConfig = FieldMappingManager.GetCurrentMapping();
                // This dereferences SelectedMapping, so a mapping must be selected before page 2
                // is entered.
                FieldMappingManager.SaveMappingInStore(FieldMappingManager.SelectedMapping.Name, true);
                ImportSetting importSetting = ImportService.Helper.ImportConstantHelper.GetUserImportSetting();
                if (FieldMappingManager.GenerateHeaders)
                    importSetting.GenerateHeaders = true;
                // Without a Licensed subscription only the first 50 parsed rows are kept. For
                // example 200 parsed rows give a FileData with rows 1 to 50 in list order.
                if (ServiceFactory.LicenseService.GetSubscriptionInfo().Status != LicenseStatus.Licensed)
                {
                    List<PRIVERIOEntity> entityList = MappingService.getEntityList(importSetting, MappingConfig, FilePath, selectedSheetName);
                    FileData = entityList == null ? new ObservableCollection<PRIVERIOEntity>() : new ObservableCollection<PRIVERIOEntity>(entityList.Take(50));
                }
                else
                {
                    List<PRIVERIOEntity> entityList = MappingService.getEntityList(importSetting, MappingConfig, FilePath, selectedSheetName);
                    FileData = entityList == null ? new ObservableCollection<PRIVERIOEntity>() : new ObservableCollection<PRIVERIOEntity>(entityList);
                }
                // The grid manager is loaded only after FileData has been replaced.
                FileImportGridManager.LoadData();
            }
            catch (NotSupportedException ex)
            {
                SetBusy(false);
                RunTaskInUIBackground(() => { UIManager.ShowPopupAlert(ex.Message, Resources.InvalidFileMessage); });
            }
        }

        private void TurnOnBusy(){ new System.Threading.Thread(() => { SetBusy(true); }).Start(); } // to handle executeforui delays

        /// <summary>
        /// Clears the busy state on a separate thread after a 2000 ms pause.
        /// </summary>
        private void TurnOffBusy() { new System.Threading.Thread(() => { System.Threading.Thread.Sleep(2000);SetBusy(false); }).Start(); } // to handle executeforui delays

        /// <summary>
        /// Completion step paired with LoadFileDataStarted. While a restored job is shown,
        /// InitializeAll calls OnSyncCompleted itself.
        /// </summary>
        protected void LoadFileDataCompleted()
        {
            if(!skipPageEvents)
                OnSyncCompleted();
        }

        /// <summary>
        /// Toggles the important-fields filter and reapplies the selected mapping so the list
        /// follows the new filter. The button text then names the other option, for example "show
        /// all" while the filter is on.
        /// </summary>
        private void OnShowFieldsCommand()
        {
            FieldMappingManager.ShowOnlyImportantFields = !FieldMappingManager.ShowOnlyImportantFields;
            FieldMappingManager.OnSelectMapping();
            ShowFieldsText = FieldMappingManager.ShowOnlyImportantFields ? Resources.ShowAllFields : Resources.ShowImportentFields;
        }

        /// <summary>
        /// Reloads the mapping from its source, dropping unsaved edits, and clears the changed flag
        /// so OnPageAfterChanged does not reload again.
        /// </summary>
        private void OnResetMappingCommand()
        {
            RefreshMappings();
            FieldMappingManager.MappingChanged = false;
        }

        /// <summary>
        /// Checks the mapping before review and returns true to allow the import. Multi-line
        /// multi-column mappings always pass. A mandatory field counts as mapped when it has a
        /// custom function or a header with data. If any are missing, the user may choose to
        /// continue; otherwise the field names go into ValidationMessage. Only when no mandatory
        /// field is missing are dependent fields checked. Any exception lets the import continue.
        /// </summary>
        private bool ValidatePage1()
        {
            List<string> unmappedMandatoryFields = new List<string>();
            string depField = string.Empty;
            try
            {
                MappingConfig config = FieldMappingManager.GetCurrentMapping();
                if (config.Type == MappingType.MULTI_LINE_MULTI_COLUMN)
                    return true;

                foreach (var item in FieldMappingManager.MappedHeaders)
                {
                    if (MandatoryMappingService.IsMandatory(SelectedEntity.EntityName, item.MappingLine.Key))
                    {
                        // Here any custom function counts as a mapping, while the dependent-field
                        // check below also requires the function to have a non-empty name.
                        if (item.CustomFunction == null)
                        {
                            if (item.Header == null || string.IsNullOrEmpty(item.Header.Data))
                            {
                                unmappedMandatoryFields.Add(item.MappingLine.Display);
                            }
                        }
                    }
                }
                if (unmappedMandatoryFields.Count > 0)
                {
                    if (IsContinue(true))
                        return true;
                    // For example, unmapped Customer and Date give a message with both display
                    // names joined by Strings.Comma.
                    ValidationMessage = string.Format(Resources.MandatoryFieldError, string.Join(Strings.Comma, unmappedMandatoryFields));
                }
                else
                {
                    // A dependent field matters only when it is itself mapped; then all of its
                    // main fields must be mapped too.
                    List<string> depFields = DependentMandatoryMappingService.GetAllDependentFields(SelectedEntity.EntityName);
                    foreach (string depField2 in depFields)
                    {
                        FieldMappingManager.MappedHeader mappedHeader = FieldMappingManager.MappedHeaders.FirstOrDefault(x => x.MappingLine.Key == depField2);
                        if (mappedHeader != null)
                        {
                            if (mappedHeader.CustomFunction != null && !string.IsNullOrEmpty(mappedHeader.CustomFunction.Name) ||
                                (mappedHeader.Header != null && !string.IsNullOrEmpty(mappedHeader.Header.Data)))
                            {
                                // For example, a mapped dependent field with two main fields, one
                                // lacking a header, adds that one field to the list.
                                List<string> mainFields = DependentMandatoryMappingService.GetAllMainFields(SelectedEntity.EntityName, depField2);
                                List<string> allUnmappedMainField = new List<string>();
                                mainFields.ForEach(mainField =>
                                {
                                    FieldMappingManager.MappedHeader mainHeader = FieldMappingManager.MappedHeaders.FirstOrDefault(x => x.MappingLine.Key == mainField);
                                    if (mainHeader.CustomFunction == null)
                                    {
                                        if (mainHeader.Header == null || string.IsNullOrEmpty(mainHeader.Header.Data))
                                            allUnmappedMainField.Add(mainHeader.MappingLine.Display);
                                    }
                                });
                                if (allUnmappedMainField.Count > 0)
                                {
                                    if (IsContinue(false))
                                        return true;

                                    // Recording the failing field makes the final return false.
                                    // The break reports only the first failing dependent field.
                                    depField = depField2;
                                    ValidationMessage = string.Format(Resources.DependentFieldError, mappedHeader.MappingLine.Display, string.Join(Strings.Comma, allUnmappedMainField));
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {//some problem while loading mapping from file. this will happen when we have added some new field in existing mapping saved
                //so let it continue.
                return true;
            }
            // With no missing mandatory fields, the result is true unless a dependent check
            // failed. Missing mandatory fields that the user did not choose to accept give false.
            if (unmappedMandatoryFields.Count == 0)
                return string.IsNullOrEmpty(depField);
            return false;
        }
       

        private void ClearValidationMessage()
        {
            ValidationMessage = string.Empty;// This will trigger to hide the validation message
        }
       
        /// <summary>
        /// Returns true when the user chooses Continue and false when they choose to review the
        /// mapping. The header and message depend on whether mandatory or dependent fields are
        /// missing.
        /// </summary>
        private bool IsContinue(bool isMandatoryField)
        { // this will be done when we directly import csv file without reviewing its mapping.
            if (m_trySkipMappingPage) // in this case we need not popup this message as its assumed that user has tried once and has seen warning message.
                return false;
            UserConfirmationViewModel viewModel = new UserConfirmationViewModel();
            viewModel.Header = isMandatoryField ? Resources.MandatoryFields : Resources.AdditionalFieldsRequired;
            viewModel.Message = isMandatoryField ? Resources.MandatoryFieldsNotMapped : Resources.AdditionalFieldsNotMapped;
            viewModel.OKText = Resources.Continue;
            viewModel.CancelText = Resources.ReviewMapping;
            viewModel.ShowDialog();
            return viewModel.CanContinue;
            /*OK means Continue CANCEl means ReviewMapping*/
        }

        /// <summary>
        /// Stops progress updates, shows a cancelling message and asks the grid manager to cancel
        /// the running send.
        /// </summary>
        public void ActionCancelled()
        {
            CanImportContinue = false;
            SyncMessage = "Cancelling...";
            FileImportGridManager.Cancel();
        }

        /// <summary>
        /// Builds the job context from the user's import settings. Entity starts as Invoice, and
        /// OnSyncStarted replaces it with the selected entity's type. Update switches to
        /// overwriting and updating duplicates, and a BILL_QUICK mapping marks the source and sets
        /// tax codes to be looked up from data.
        /// </summary>
        private JobContext InitJobContext()
        {
            JobContext context = new JobContext();
            context.Entity = EntityType.Invoice;
            ImportSetting importSetting = ImportService.Helper.ImportConstantHelper.GetUserImportSetting();
            if (Update)
            {
                importSetting.InsertStrategy = InsertStrategy.OVERRIDE;
                importSetting.ListInsertStrategy = ListInsertStrategy.UPDATE_IF_DUPLICATE;
            }
            context.ImportSetting = importSetting;
            if (MappingConfig != null && MappingConfig.SourceSystem == "BILL_QUICK")
            {
                context.SourceSystem = "BILL_QUICK";
                importSetting.TaxCodeLookUpStrategy = LookUpStrategy.LOOKUP_DATA;
            }
            return context;
        }

        protected virtual void OnSyncStarted()
        {
            // The import settings check comes first; if it fails, no context is built and no rows
            // are touched.
            EntityType type = Constants.ConvertToEntity(SelectedEntity.EntityName);
            if (!ImportValidationHelper.CheckImportSettings(type, FieldMappingManager.SelectedMapping))
                return;

            JobContext context = InitJobContext();
            context.Entity = type;
            context.LogLevel = ((MainViewModel)ServiceLocator.Current.GetInstance<MainViewModel>()).DebugEnabled ? PRIVERIO.LogLevel.Debug : PRIVERIO.LogLevel.Normal;

            // Only ticked rows are sent, sorted numerically by RowNumber, so "9" comes before
            // "10". A non-numeric RowNumber makes int.Parse throw.
            List<PRIVERIOEntity> selectedRows = SelectedFileData.Where(p => p.Selected).OrderBy(x => int.Parse(x.RowNumber)).ToList();

            // This reads MappingConfig.SourceSystem without a null check, so MappingConfig must
            // already be loaded, which happens in LoadFileDataStarted or InitializeAll.
            if (MappingConfig.SourceSystem == "BILL_QUICK" && !ValidateTaxCodeLookup(type, selectedRows))
                return;

            // The selected grid is rebuilt to hold only the rows being sent, each with its error,
            // warnings and error flag from any earlier run cleared.
            SelectedFileData.Clear();
            foreach (PRIVERIOEntity entity in selectedRows)
            {
                entity.ErrorMessage = null;
                entity.Warnings = null;
                entity.Error = false;
                SelectedFileData.Add(entity);
            }

            String error = null;
            // On a date mismatch the user can cancel (third option), open settings (OK) or
            // continue anyway. The first two end the import and raise
            // DateSettingsCancelledOrOpened.
            if(!DateValidationService.ValidateDateFields(context, selectedRows, out error))
            {
                bool isThirdOptionSelected;
                bool showSettings = GetUserConfirmation(error, context.ImportSetting.DateFormat, out isThirdOptionSelected);
                if (isThirdOptionSelected)
                {
                    if (DateSettingsCancelledOrOpened != null)
                        DateSettingsCancelledOrOpened();
                    return;
                }
                else if (showSettings)
                {
                    ImportSettingsViewModel viewModel = new ImportSettingsViewModel();
                    viewModel.HideTabsForImport(false);
                    viewModel.ShowDialog();
                    if (DateSettingsCancelledOrOpened != null)
                        DateSettingsCancelledOrOpened();
                    return;
                }
            }

            // Flags are set before the send starts, and SendtoQB then runs on a background task.
            IsSyncStarted = true;
            CanImportContinue = true;
            AsyncManager.RunTaskBackground(() => { FileImportGridManager.SendtoQB(context, selectedRows); });
        }

        /// <summary>
        /// Before a BILL_QUICK import, collects the tax values used in the rows and checks them
        /// against known names. Known names are the tax items fetched from QBService plus earlier
        /// saved lookups. Any unknown value opens a mapping dialog, and its ContinueImport decides
        /// the result. Only expense and sales entities are checked, and US expense entities always
        /// pass.
        /// </summary>
        private bool ValidateTaxCodeLookup(EntityType entityType, List<PRIVERIOEntity> entities)
        {
            if (!EntityMetaData.IsExpenseEntity(entityType) && !EntityMetaData.IsSales(entityType))
                return true;
            bool isTaxCode = false, isItemSalesTax = false, isTaxRate = false;
            if (EntityMetaData.IsExpenseEntity(entityType))
            {
                if (QBService.QBSessionManager.Country != CountryCode.US.ToString())
                {
                    isTaxCode = MappingConfig.Lines.Where(x => x.Key == "TxnLine_TaxCode" && x.Selected).FirstOrDefault() != null;
                    isItemSalesTax = MappingConfig.Lines.Where(x => x.Key == "TxnLine_ItemSalesTax" && x.Selected).FirstOrDefault() != null;
                }
            }
            else if (EntityMetaData.IsSales(entityType))
            {
                if (QBService.QBSessionManager.Country == CountryCode.US.ToString())
                    isTaxRate = MappingConfig.Lines.Where(x => x.Key == "Item_SalesTaxCode" && x.Selected).FirstOrDefault() != null;
                else
                    isTaxRate = MappingConfig.Lines.Where(x => x.Key == "Invoice_TaxRate" && x.Selected).FirstOrDefault() != null;
            }
            
            if (isTaxCode || isItemSalesTax || isTaxRate)
            {
                List<string> allTaxList = new List<string>();
                if (EntityMetaData.IsExpenseEntity(entityType))
                {
                    // Rows are read through dynamic, so each row's concrete type must expose the
                    // mapped property by name at run time.
                    foreach (dynamic entity in entities)
                    {
                        if (isTaxCode)
                        {
                            if (!string.IsNullOrEmpty(entity.TxnLine_TaxCode))
                                allTaxList.Add(entity.TxnLine_TaxCode);
                        }
                        if (isItemSalesTax)
                        {
                            if (!string.IsNullOrEmpty(entity.TxnLine_ItemSalesTax))
                                allTaxList.Add(entity.TxnLine_ItemSalesTax);
                        }
                    }
                }
                else
                {
                    foreach (dynamic entity in entities)
                    {
                        if (QBService.QBSessionManager.Country == CountryCode.US.ToString())
                        {
                            if (!string.IsNullOrEmpty(entity.Item_SalesTaxCode))
                                allTaxList.Add(entity.Item_SalesTaxCode);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(entity.Invoice_TaxRate))
                                allTaxList.Add(entity.Invoice_TaxRate);
                        }
                    }
                }
                if (allTaxList.Count > 0)
                {
                    List<ListEntity> qbTaxItems = GetAllTaxCodes();
                    if (qbTaxItems != null && qbTaxItems.Count > 0)
                    {
                        List<string> qbTaxCodeList = qbTaxItems.Select(x => x.Name).ToList();
                        List<string> lookupTaxCodeList = new List<string>();
                        // Earlier lookups are read from TAXCODE_FILENAME under the
                        // "Item_SalesTaxCode" key for both sales and expense entities.
                        List<FileLookup> oldFileLookups = ServiceFactory.FilePersistenceService.GetFile(Constants.TAXCODE_FILENAME, "Item_SalesTaxCode", typeof(List<FileLookup>)) as List<FileLookup>;
                        if (oldFileLookups != null && oldFileLookups.Count > 0)
                            lookupTaxCodeList = oldFileLookups.Select(x => x.FileText).ToList();
                        List<string> allMappedTaxItems = qbTaxCodeList.Concat(lookupTaxCodeList).ToList();
                        // Intersect returns distinct values, so the file values are made distinct
                        // first. The counts match only when every file value is known; otherwise
                        // the mapping dialog opens.
                        allTaxList = allTaxList.Distinct().ToList();
                        // For example, file values A, B, A with known names A and C become A, B.
                        // The intersection {A} has count 1, not 2, so the dialog opens.
                        if (allMappedTaxItems.Intersect(allTaxList).Count() != allTaxList.Count())
                        {
                            List<FileLookup> fileLookups = new List<FileLookup>();
                            // Serial numbers run from 1 in file-value order. A value known to
                            // QBService maps to itself, a previously saved value reuses its saved
                            // target, and any other value starts unmapped as null.
                            int serialNo = 1;
                            allTaxList.ForEach(x =>
                            {
                                if (qbTaxCodeList.Contains(x))
                                {
                                    fileLookups.Add(new FileLookup { FileText = x, QuickBooksName = x, SerialNO = serialNo++ });
                                    return;
                                }
                                if (lookupTaxCodeList.Contains(x))
                                {
                                    FileLookup oldMap = oldFileLookups.Where(y => y.FileText == x).FirstOrDefault();
                                    // A saved lookup is matched on FileText; with no match the
                                    // value gets no row in the dialog.
                                    if (oldMap == null)
                                        return;
                                    fileLookups.Add(new FileLookup { FileText = x, QuickBooksName = oldMap.QuickBooksName, SerialNO = serialNo++ });
                                    return;
                                }
                                fileLookups.Add(new FileLookup { FileText = x, QuickBooksName = null, SerialNO = serialNo++ });
                            });
                            TaxMappingViewModel viewModel = new TaxMappingViewModel(fileLookups, qbTaxItems);
                            viewModel.ShowDialog();
                            return viewModel.ContinueImport;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// In the US the list is sales tax items plus sales tax groups; elsewhere it is sales tax
        /// codes. The result is cast to ListEntity and sorted by name. Any failure is logged and
        /// gives an empty list, because taxCodes is only replaced after every step succeeds.
        /// </summary>
        private List<ListEntity> GetAllTaxCodes()
        {
            List<ListEntity> taxCodes = new List<ListEntity>();
            try
            {
                List<QBEntity> taxList = new List<QBEntity>();
                if (QBService.QBSessionManager.Country == CountryCode.US.ToString())
                {
                    taxList.AddRange(QBService.QBGeneralService.FetchEntityList(EntityType.ItemSalesTax, null));
                    taxList.AddRange(QBService.QBGeneralService.FetchEntityList(EntityType.ItemSalesTaxGroup, null));
                }
                else
                    taxList = QBService.QBGeneralService.FetchEntityList(EntityType.SalesTaxCode, null);
                taxCodes = taxList.Select(x => x as ListEntity).OrderBy(x => x.Name).ToList();
            }
            catch (Exception ex)
            {
                LOG.Error(MessageConstants.ERROR_WHILE_FETCHING_INFO_STR + "TaxItemList", ex);
            }
            return taxCodes;
        }

        /// <summary>
        /// OK opens import settings (the return value is true), Cancel continues anyway (false),
        /// and the third option cancels and is reported through isThirdOptionSelected. The
        /// sampleDate argument receives the error text from date validation.
        /// </summary>
        private bool GetUserConfirmation(string sampleDate, string dateFormat, out bool isThirdOptionSelected)
        {
            UserConfirmationViewModel viewModel = new UserConfirmationViewModel();
            viewModel.Header = Resources.DateFormatAlertHeader;
            viewModel.Message = string.Format(Resources.DateFormatAlertMessage, sampleDate, dateFormat);
            viewModel.OKText = Resources.OpenImportSettings;
            viewModel.CancelText = Resources.ContinueAnyway;
            viewModel.ThirdOptionText = Resources.Cancel;
            viewModel.ThirdOptionVisibility = Visibility.Visible;
            viewModel.ShowDialog();
            isThirdOptionSelected = viewModel.ThirdOptionSelected;
            return viewModel.CanContinue;
        }

        /// <summary>
        /// Called with row counts during the send. Zero processed rows shows a validating message.
        /// Otherwise the progress is processed*100/total, for example 25 of 200 gives 12.5. After a
        /// cancel, nothing is updated.
        /// </summary>
        public void UpdateProcessDetails(double total, double processed)
        {
            if (m_canImportContinue)
            {
                SyncMessage = processed == 0 ? Resources.Validating : string.Format(Resources.SyncMessageFormat, processed, total);
                if(processed != 0)
                    SyncProgressValue = Convert.ToDecimal(processed * 100 / total);
            }
        }

        public void ClearProcessDetails()
        {
            // Empties the progress message; SyncProgressValue keeps its last value.
            SyncMessage = "";
        }

        /// <summary>
        /// Final step of both file loading and job restoring. It raises change notifications for
        /// the grids and the grid manager, informs subscribers, then ends the sync and busy states.
        /// </summary>
        public void OnSyncCompleted()
        {
            RaisePropertyChanged(() => this.FileData);
            RaisePropertyChanged(() => this.SuccessFileData);
            RaisePropertyChanged(() => this.ErrorFileData);
            RaisePropertyChanged(() => this.FileImportGridManager);
            if (notifications != null)
                notifications();
            IsSyncStarted = false;
            SetBusy(false);
        }

        /// <summary>
        /// The collections are emptied rather than replaced, so grids bound to them keep the same
        /// instances; collections still null are skipped.
        /// </summary>
        public void ClearAllGridData()
        {
           // result data
           if(FileData != null)FileData.Clear();
           if(SuccessFileData != null)SuccessFileData.Clear();
           if(ErrorFileData != null)ErrorFileData.Clear();
           if(SelectedFileData != null)SelectedFileData.Clear();
        }

        /// <summary>
        /// Restores a finished job for review from the grid manager's Job and the given history
        /// entry. It sets the entity, sheet, file and mapping from history without parsing the file
        /// again. Then it loads the stored rows on a background task and finishes on the UI side.
        /// skipPageEvents stays true until Clear, so page-entry loading stays off for the restored
        /// job.
        /// </summary>
        public void InitializeAll(History history, int currentPage = 2) 
        {// at the time of review only current page = 2 is used. but in case of start from wizard current page = 1 is used., check allCommands for referecnce
            if (FileImportGridManager.Job != null)
            {
                if (ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
                {
                    SetBusy(true);
                    Update=false;
                    skipPageEvents = true; // to skip any events pertaining to page changing events
                    m_trySkipMappingPage = true; // to skip mapping page load instantly to review page
                    ImportService.ImportJob job = FileImportGridManager.Job;

                    // CurrentPage is set before SelectedEntity so that the entity setter's
                    // background task sees the review page and does not load saved mappings.
                    CurrentPage = currentPage;
                    SelectedEntity = new EntityMapping() { EntityName = history.Entity };
                    SelectedSheetName = new FileData() { Data = history.SheetName };
                    FilePath = history.File;
                    MappingConfig = ServiceFactory.HistoryManager.GetHistoryMappingConfig(job.JobId) as  MappingConfig;
                    RaisePropertyChanged(() => this.CurrentPage);
                    AsyncManager.RunTaskBackground(() =>
                    {
                        try
                        {
                            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
                            object data = ServiceFactory.HistoryManager.GetHistoryData(job.JobId);
                            if (data != null)
                                entities = (data as System.Collections.IEnumerable).Cast<PRIVERIOEntity>().ToList();

                            if (SelectedFileData != null)
                            {
                                foreach (PRIVERIOEntity entity in entities)
                                {
                                    SelectedFileData.Add(entity);
                                }
                            }
                            FileImportGridManager.History = history; // some data in job is not serialized so we take this
                            if(data != null)
                                FileImportGridManager.LoadJobData();
                            UIManager.RunTaskInUIBackground(()=>
                            {
                                if (MappingConfig != null)
                                    FieldMappingManager.SelectedMapping = MappingConfig;
                                OnSyncCompleted();
                                m_trySkipMappingPage = false;
                            });
                        }
                        catch (Exception ex)
                        {
                            UIManager.RunTaskInUIBackground(() =>
                            {

                                // On failure only the busy state is cleared; the fields set above
                                // keep their history values.
                                SetBusy(false);
                            });
                            LOG.Error("Error while loading previous job.", ex);
                        }
                    });
                }
            }
        }
        #endregion
    }
}
