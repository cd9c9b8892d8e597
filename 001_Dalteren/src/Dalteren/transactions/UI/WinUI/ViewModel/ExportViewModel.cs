/*
 * View model behind the export screen. It lists the templates for the chosen entity, turns the
 * selected template name into a mapping config, and opens dialogs that add, change or schedule
 * exports. OnEntitySelectedCommand rebuilds Templates and resets CurrentTemplate, which also sets
 * IsCustomTemplateSelected; the template dialogs call it again through their EntitySelected event.
 * The constructor used picks the mode: plain, with an action text that can show the save control,
 * or editing an ExportSchedule that OnScheduleSaveCommand overwrites from the current selections.
 * Filling the grid depends on a license check before the base class does it.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using DalteRen.ExportService.Manager;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Dalteren.transactions.UI.WinUI.StaticData;
using GalaSoft.MvvmLight.Command;
using Dalteren.transactions.UI.WinUI.Helpers;
using QBService;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.PRIVERIO;
using Dalteren.ExternalStore.Scheduler;
using ExportService.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.Mapping;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Models;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ExportViewModel : CommonDeleteExportViewModel
    {
        /// <summary>
        /// One logger shared by every instance; the schedule save path writes its errors here.
        /// </summary>
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(ExportViewModel));
        /// <summary>
        /// When the text passed to the constructor equals Resources.ExportEdit, the save control is
        /// shown.
        /// </summary>
        private string actionText;

        #region Properties
        private ObservableCollection<string> m_templates;
        private string m_currentTemplate;
        private bool m_isCustomTemplateSelected;
        private Visibility m_saveVisibility;
        /// <summary>
        /// Set only by the schedule constructor; while it is null, OnScheduleSaveCommand does
        /// nothing.
        /// </summary>
        private ExportSchedule m_scheduleExport;
        /// <summary>
        /// All possible values for the selected filter
        /// </summary>
        private ObservableCollection<string> _allFilterValues;
        private List<DateConfig> _dateConfigurations;

        /// <summary>
        /// All possible values for the selected filter
        /// </summary>
        public ObservableCollection<string> AllFilterValues
        {
            get { return _allFilterValues; }
            set { _allFilterValues = value; }
        }

        public List<DateConfig> DateConfigurations
        {
            get { return _dateConfigurations; }
            set { _dateConfigurations = value; }
        }

        #endregion

        #region Commands

        public ICommand AddExportTemplateCommand { get; private set; }
        public ICommand ModifyExportTemplateCommand { get; private set; }
        public ICommand ExportCommand { get; private set; }
        public ICommand NotifyUserCommand { get; private set; }
        public ICommand ScheduleCommand { get; private set; }
        public ICommand ScheduleSaveCommand { get; private set; }
        public ICommand OpenTxnInQBCommand { get; private set; }
        
        #endregion

        #region Constructor

        public ExportViewModel()
        {
            m_saveVisibility = Visibility.Collapsed;
            // Fills Templates and CurrentTemplate before any command exists; with an empty
            // EntityName the list is empty and CurrentTemplate is empty.
            OnEntitySelectedCommand();
            AddExportTemplateCommand = new RelayCommand(OnAddExportTemplate);
            ModifyExportTemplateCommand = new RelayCommand(OnModifyExportTemplateCommand);
            NotifyUserCommand = new RelayCommand(OnNotifyUserCommand);
            ScheduleCommand = new RelayCommand(OnScheduleCommand);
            ScheduleSaveCommand = new RelayCommand(OnScheduleSaveCommand);
            OpenTxnInQBCommand = new RelayCommand<PRIVERIOEntity>(OnOpenTxnInQBCommand);
            DateConfigurations = StaticDataProvider.GetDateConfigurations();
        }

        public ExportViewModel(string actionText)
            : this()
        {
            this.actionText = actionText;
            if (actionText == Resources.ExportEdit)
            {
                SaveVisibility = Visibility.Visible;
            }
        }

        public ExportViewModel(ExportSchedule scheduleExport)
            : this()
        {
            m_scheduleExport = scheduleExport;
            this.SaveVisibility = Visibility.Visible;
        }
        #endregion

        #region ViewProperties

        public string ActionText
        {
            get { return this.actionText; }
            set { Set<string>(() => ActionText, ref actionText, value); }
        }

        public ObservableCollection<string> Templates
        {
            get { return m_templates; }
            set { Set<ObservableCollection<string>>(() => Templates, ref m_templates, value); }
        }

        public string CurrentTemplate
        {
            get { return m_currentTemplate; }
            set
            {
                // Worked out before the Set call, so it is true only for a non-empty name that is
                // neither built-in mapping: a saved template name gives true, DEFAULT_MAPPING,
                // QBO_FULL_MAPPING or an empty string give false.
                IsCustomTemplateSelected = (!string.IsNullOrEmpty(value) && (value != Constants.DEFAULT_MAPPING && value != Constants.QBO_FULL_MAPPING));
                Set<string>(() => CurrentTemplate, ref m_currentTemplate, value);
            }
        }

        public bool IsCustomTemplateSelected
        {
            get { return m_isCustomTemplateSelected; }
            set { Set<bool>(() => IsCustomTemplateSelected, ref m_isCustomTemplateSelected, value); }
        }

        public Visibility SaveVisibility
        {
            get { return m_saveVisibility; }
            set { Set<Visibility>(() => SaveVisibility, ref m_saveVisibility, value); }

        }

        /// <summary>
        /// Resolved again on every read. The two built-in names return the first mapping for the
        /// session country and entity, or null when there is none. Any other name is loaded from
        /// the export template group, and the as cast yields null if the stored object is not a
        /// MappingConfig.
        /// </summary>
        public override MappingConfig UserMapping
        {
            get
            {
                if (CurrentTemplate == Constants.DEFAULT_MAPPING)
                {
                    return DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, Constants.ConvertToEntity(EntityName)).FirstOrDefault();
                }
                else if (CurrentTemplate == Constants.QBO_FULL_MAPPING)
                {
                    return DefaultMappingManager.GetQBODefaultMappingWithCustomFields(QBSessionManager.Country, Constants.ConvertToEntity(EntityName)).FirstOrDefault();
                }
                else
                {
                    return ServiceFactory.FilePersistenceService.GetFile(Constants.GROUP_EXPORT_TEMPLATE, CurrentTemplate, typeof(MappingConfig)) as MappingConfig;
                }
            }
        }

        #endregion

        #region Methods

        public void OnNotifyUserCommand()
        {
            // Tells MainViewModel that the settings took effect.
            MessengerInstance.Send<string, MainViewModel>(Resources.SettingsApplied);
        }

        private void OnAddExportTemplate()
        {
            AddExportTemplateViewModel viewModel = new AddExportTemplateViewModel(this);
            viewModel.IsDeleteButtonVisible = Visibility.Collapsed;
            // The new template starts from the full QBO mapping only when that is selected; every
            // other selection, saved templates included, starts from the default mapping.
            viewModel.UserMappings = CurrentTemplate == Constants.QBO_FULL_MAPPING
                                         ? DefaultMappingManager.GetQBODefaultMappingWithCustomFields(QBSessionManager.Country, Constants.ConvertToEntity(EntityName)).FirstOrDefault()
                                         : DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, Constants.ConvertToEntity(EntityName)).FirstOrDefault();
            // Handler is added so the template list is rebuilt when the dialog raises
            // EntitySelected.
            viewModel.EntitySelected += OnEntitySelectedCommand;
            viewModel.ShowDialog();
        }

        private void OnModifyExportTemplateCommand()
        {
            AddExportTemplateViewModel viewModel = new AddExportTemplateViewModel(this);
            viewModel.IsDeleteButtonVisible = Visibility.Visible;
            // Edits the saved copy of the selected template, loaded by its name from the export
            // template group.
            viewModel.UserMappings = ServiceFactory.FilePersistenceService.GetFile(Constants.GROUP_EXPORT_TEMPLATE, CurrentTemplate, typeof(MappingConfig)) as MappingConfig;
            viewModel.TemplateName = CurrentTemplate;
            viewModel.EntitySelected += OnEntitySelectedCommand;
            viewModel.ShowDialog();
        }

        public override void OnEntitySelectedCommand()
        {
            if (!string.IsNullOrEmpty(EntityName))
            {
                var fileList = ServiceFactory.FilePersistenceService.GetFiles(Constants.GROUP_EXPORT_TEMPLATE, typeof(MappingConfig));
                var entityType = Constants.ConvertToEntity(EntityName);
                // Skips null entries and keeps the names of saved templates whose entity matches
                // the current one.
                var fileNameCollection = new ObservableCollection<string>(fileList.Where(x => x != null && (x as MappingConfig).Entity == entityType ).Select(y => (y as MappingConfig).Name));
                // The lookup key joins DEFAULT_MAPPING and the session country. The full QBO entry
                // is offered only when this lookup returns at least one mapping.
                var defaultMapping = DefaultMappingManager.GetDefaultMapping(Constants.DEFAULT_MAPPING + QBSessionManager.Country, entityType);

                if (defaultMapping != null && defaultMapping.Count > 0)
                {
                    fileNameCollection.Add(Constants.QBO_FULL_MAPPING);
                }

                // Resulting order: saved templates, then the full QBO mapping if offered, then the
                // default mapping last.
                fileNameCollection.Add(Constants.DEFAULT_MAPPING);
                Templates = new ObservableCollection<string>(fileNameCollection);
                // Any earlier selection is dropped; the default mapping is selected each time the
                // entity changes.
                CurrentTemplate = Constants.DEFAULT_MAPPING;
            }
            else
            {
                Templates = new ObservableCollection<string>();
                CurrentTemplate = string.Empty;
            }
            // The base handler runs after Templates and CurrentTemplate are updated.
            base.OnEntitySelectedCommand();
        }

        /// <summary>
        /// On Schedule command
        /// </summary>
        private void OnScheduleCommand()
        {
            var licenseCheck = ServiceFactory.LicenseService.GetSubscriptionInfo();
            // Scheduling needs a Licensed status and fewer schedules than the automation limit;
            // with a limit of 3 and 3 schedules the limit alert is shown.
            if (licenseCheck.Status == LicenseStatus.Licensed)
            {
                if (ExportScheduleManager.Instance.Count < licenseCheck.AutomationLimit)
                {
                    // SelectedDateFrom and SelectedDateTo must hold values, since reading Value on
                    // an empty nullable throws.
                    var scheduler = new ExportSchedule()
                    {
                        EntityName = EntityName,
                        Template = CurrentTemplate,
                        Duration = SelectedDuration,
                        DateType = SelectedDateType,
                        DateFrom = SelectedDateFrom.Value,
                        DateTo = SelectedDateTo.Value,
                        ExportSettings = ExportSettings,
                        FilterEntityCollection = new ObservableCollection<ExportService.Filters.FilterEntity>(FilterViewModel.FilterEntityCollection)
                    };
                    var scheduleDetail = new ScheduleViewModel(scheduler, true);
                    scheduleDetail.ShowDialog();
                }
                else
                {
                    UIManager.ShowPopupAlert(Resources.MaximumLimitReached, Resources.MaximumLimitReachedMessage);
                }
            }
            else
            {
                UIManager.ShowPopupAlert(Resources.SubscriptionError, Resources.AutomationNotAllowed);
            }
        }


        /// <summary>
        /// On Schedule Save command
        /// </summary>
        private void OnScheduleSaveCommand()
        {
            if (m_scheduleExport != null)
            {
                try
                {
                    // The edited schedule is overwritten in place with the screen's current
                    // selections.
                    m_scheduleExport.EntityName = EntityName;
                    m_scheduleExport.Template = CurrentTemplate;
                    m_scheduleExport.Duration = SelectedDuration;
                    m_scheduleExport.DateType = SelectedDateType;
                    m_scheduleExport.DateFrom = SelectedDateFrom.Value;
                    m_scheduleExport.DateTo = SelectedDateTo.Value;
                    m_scheduleExport.ExportSettings = ExportSettings;
                    m_scheduleExport.FilterEntityCollection = new ObservableCollection<ExportService.Filters.FilterEntity>(FilterViewModel.FilterEntityCollection);
                    // The change is stored first. Removing the scheduler entry by Id and adding it
                    // back makes the scheduler hold the updated object.
                    ExportScheduleManager.Instance.Update(m_scheduleExport);
                    Scheduler.Instance.Delete(m_scheduleExport.Id);
                    Scheduler.Instance.Add(m_scheduleExport);
                    UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully);
                    // After a successful save, the main view switches to a new schedule list.
                    ViewModelLocator vmLocator = new ViewModelLocator();
                    ScheduleListViewModel scheduleListViewModel = new ScheduleListViewModel();
                    vmLocator.Main.SelectedViewModel = scheduleListViewModel;
                    vmLocator.Main.PreviousNavigationType = NavigationType.ExportScheduleList;
                }
                catch (Exception e)
                {
                    // A failure at any step shows its message and is logged. Fields set before the
                    // failure stay changed on the schedule object.
                    UIManager.ShowPopupAlert(Resources.Error, e.Message);
                    LOG.Error(e);
                }
            }
        }

        private void OnOpenTxnInQBCommand(PRIVERIOEntity entity)
        {
            // The QuickBooks connection is opened before the transaction is displayed by its Id,
            // with the entity type taken from the current EntityName.
            QBSessionManager.OpenQBConnection();
            var entityType = Constants.ConvertToEntity(EntityName);
            QBGeneralService.DisplayTxn(entity.Id, entityType);
        }

        public override void PopulateExportGridView(Action doAction)
        {
            // The base population, and with it doAction, runs only when AlertLicenseExceedLimit
            // returns true; otherwise nothing happens.
            bool isLicenseExceedLimit = ExcelTransactionsLicenseManager.AlertLicenseExceedLimit(JobType.EXPORT);
            if (isLicenseExceedLimit)
            {
                base.PopulateExportGridView(doAction);
            }
        }
        #endregion
    }
}
