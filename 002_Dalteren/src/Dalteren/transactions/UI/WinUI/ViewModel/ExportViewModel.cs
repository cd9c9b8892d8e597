/*
 * Drives the export screen. Choosing an entity rebuilds the list of template names and resets the
 * selection. The selected name decides which mapping configuration UserMapping returns and whether
 * IsCustomTemplateSelected is true. The view model opens dialogs to add or modify templates, each
 * of which triggers the same rebuild. It also captures the current screen settings into a new
 * export schedule, or writes them back into an existing one, after subscription checks. Which
 * constructor is used decides whether there is an existing schedule that the save command can
 * update.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ExportViewModel : CommonDeleteExportViewModel
    {
        /// <summary>
        /// Used only by the schedule-save handler to log the exception before the error alert.
        /// </summary>
        private static Common.SystemLogger LOG = Common.SystemLogger.getLogger(typeof(ExportViewModel));

        /// <summary>
        /// Joined with the session country to form the default-mapping key; a country "US" would
        /// give "QBO-US".
        /// </summary>
        private const string DefaultMappingPrefix = "QBO-";

        /// <summary>
        /// Compared with the ExportEdit resource in the string constructor to decide whether Save
        /// is shown.
        /// </summary>
        private string actionText;

        private ObservableCollection<string> m_templates;

        private string m_currentTemplate;

        /// <summary>
        /// Kept in step with CurrentTemplate by its setter: true only for a non-empty name that is
        /// neither of the two built-in entries.
        /// </summary>
        private bool m_isCustomTemplateSelected;

        /// <summary>
        /// Starts collapsed; only the edit action text or the schedule constructor makes it
        /// visible.
        /// </summary>
        private Visibility m_saveVisibility;

        /// <summary>
        /// Schedule being edited; it stays null unless the schedule constructor set it, and the
        /// save command does nothing while it is null.
        /// </summary>
        private ExportService.PRIVERIO.ExportSchedule m_scheduleExport;

        public ObservableCollection<string> AllFilterValues { get; set; }

        public List<StaticData.DateConfig> DateConfigurations { get; set; }

        #region ICommands

        /// <summary>
        /// AddExportTemplateCommand ICommand.
        /// </summary>
        public ICommand AddExportTemplateCommand { get; private set; }

        /// <summary>
        /// ModifyExportTemplateCommand ICommand.
        /// </summary>
        public ICommand ModifyExportTemplateCommand { get; private set; }

        /// <summary>
        /// Not assigned in this class, so any value comes from elsewhere.
        /// </summary>
        public ICommand ExportCommand { get; private set; }

        /// <summary>
        /// NotifyUserCommand ICommand.
        /// </summary>
        public ICommand NotifyUserCommand { get; private set; }

        /// <summary>
        /// Builds a new schedule from the current settings, subject to licence and automation-limit
        /// checks.
        /// </summary>
        public ICommand ScheduleCommand { get; private set; }

        /// <summary>
        /// Writes the current settings back into the schedule passed to the schedule constructor.
        /// </summary>
        public ICommand ScheduleSaveCommand { get; private set; }

        /// <summary>
        /// Takes the grid row's entity as the command parameter.
        /// </summary>
        public ICommand OpenTxnInQBCommand { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Runs the entity-selection refresh before creating the commands, so Templates and
        /// CurrentTemplate are set (or emptied when EntityName is empty) from the first binding.
        /// </summary>
        public ExportViewModel()
        {
            m_saveVisibility = Visibility.Collapsed;
            OnEntitySelectedCommand();
            AddExportTemplateCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnAddExportTemplate);
            ModifyExportTemplateCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnModifyExportTemplateCommand);
            NotifyUserCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnNotifyUserCommand);
            ScheduleCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnScheduleCommand);
            ScheduleSaveCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnScheduleSaveCommand);
            OpenTxnInQBCommand = new GalaSoft.MvvmLight.Command.RelayCommand<Mapping.PRIVERIOEntity>(OnOpenTxnInQBCommand);
            DateConfigurations = StaticData.StaticDataProvider.GetDateConfigurations();
        }

        public ExportViewModel(string actionText) : this()
        {
            this.actionText = actionText;

            // Any action text other than the edit resource leaves Save collapsed.
            if (actionText == Properties.Resources.ExportEdit)
                SaveVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Keeps the schedule reference so OnScheduleSaveCommand can update it in place rather than
        /// create a new one.
        /// </summary>
        public ExportViewModel(ExportService.PRIVERIO.ExportSchedule scheduleExport) : this()
        {
            m_scheduleExport = scheduleExport;
            SaveVisibility = Visibility.Visible;
        }

        #endregion

        public string ActionText
        {
            get
            {
                return actionText;
            }

            set
            {
                Set(() => ActionText, ref actionText, value);
            }
        }

        public ObservableCollection<string> Templates
        {
            get
            {
                return m_templates;
            }

            set
            {
                Set(() => Templates, ref m_templates, value);
            }
        }

        public string CurrentTemplate
        {
            get
            {
                return m_currentTemplate;
            }

            set
            {
                // The flag is updated before Set raises the CurrentTemplate change, so listeners
                // reacting to that change already see the matching flag; for example selecting
                // CreateNewTemplate gives false and a saved template name gives true.
                IsCustomTemplateSelected = !string.IsNullOrEmpty(value) && value != Resources.CreateNewTemplate &&
                    value != Resources.Clear_Filters;

               
                Set(() => CurrentTemplate, ref m_currentTemplate, value);
            }
        }

        public bool IsCustomTemplateSelected
        {
            get
            {
                return m_isCustomTemplateSelected;
            }

            set
            {
                Set(() => IsCustomTemplateSelected, ref m_isCustomTemplateSelected, value);
            }
        }

        public Visibility SaveVisibility
        {
            get
            {
                return m_saveVisibility;
            }

            set
            {
                Set(() => SaveVisibility, ref m_saveVisibility, value);
            }
        }

        /// <summary>
        /// Resolves the selected entry to a mapping: CreateNewTemplate gives the standard default
        /// with custom fields, Clear_Filters gives the QBO default, and any other name loads the
        /// saved template file.
        /// </summary>
        public override Mapping.MappingConfig UserMapping
        {
            get
            {
                if (CurrentTemplate == Resources.CreateNewTemplate)
                {
                    return Manager.DefaultMappingManager.GetDefaultMappingWithCustomFields(
                         QBService.QBSessionManager.Country, Helpers.Constants.ConvertToEntity(EntityName)).FirstOrDefault();
                }
                else if (CurrentTemplate == Resources.Clear_Filters)
                {
                    return Manager.DefaultMappingManager.GetQBODefaultMappingWithCustomFields(
                  QBService.QBSessionManager.Country, Helpers.Constants.ConvertToEntity(EntityName)).FirstOrDefault();
                }
                else
                    return Common.ServiceFactory.FilePersistenceService.GetFile(Helpers.Constants.GROUP_EXPORT_TEMPLATE,
                    CurrentTemplate, typeof(Mapping.MappingConfig)) as Mapping.MappingConfig;
            }
        }

        public void OnNotifyUserCommand()
        {
            // Delivered to MainViewModel as the message recipient type.
            MessengerInstance.Send<string, MainViewModel>(Properties.Resources.SettingsApplied);
        }

        private void OnAddExportTemplate()
        {
            // A new template cannot be deleted, so the delete button is hidden; the dialog is
            // seeded with the QBO default only when Clear_Filters is selected, otherwise with the
            // standard default.
            AddExportTemplateViewModel vm = new AddExportTemplateViewModel(this) { IsDeleteButtonVisible = Visibility.Collapsed };
            vm.UserMappings = CurrentTemplate == Resources.Clear_Filters ?
                Manager.DefaultMappingManager.GetQBODefaultMappingWithCustomFields(
                    QBService.QBSessionManager.Country, Helpers.Constants.ConvertToEntity(EntityName)).FirstOrDefault() :
                Manager.DefaultMappingManager.GetDefaultMappingWithCustomFields(
                    QBService.QBSessionManager.Country, Helpers.Constants.ConvertToEntity(EntityName)).FirstOrDefault(); 
            // Subscribing here lets the dialog trigger a rebuild of Templates after it saves, so a
            // new name shows up in the list.
            vm.EntitySelected += OnEntitySelectedCommand;
            vm.ShowDialog();
        }

        private void OnModifyExportTemplateCommand()
        {
            // Edits the saved template under the current name, shows delete, and loads its stored
            // mapping as the starting point.
            AddExportTemplateViewModel vm = new AddExportTemplateViewModel(this) {
                IsDeleteButtonVisible = Visibility.Visible,
                UserMappings = Common.ServiceFactory.FilePersistenceService.GetFile(Helpers.Constants.GROUP_EXPORT_TEMPLATE,
                    CurrentTemplate, typeof(Mapping.MappingConfig)) as Mapping.MappingConfig,
                TemplateName = CurrentTemplate
            };
            vm.EntitySelected += OnEntitySelectedCommand;
            vm.ShowDialog();
        }

        public override void OnEntitySelectedCommand()
        {
            if (!string.IsNullOrEmpty(EntityName))
            {
                // Builds the list in this order: saved templates whose Entity matches the selected
                // entity, then Clear_Filters when QBO defaults exist, then CreateNewTemplate last;
                // for example two saved invoice templates plus defaults give four entries.
                var existingTemplates = Common.ServiceFactory.FilePersistenceService.GetFiles(Helpers.Constants.GROUP_EXPORT_TEMPLATE,
                    typeof(Mapping.MappingConfig));

                PRIVERIO.EntityType entityType = Helpers.Constants.ConvertToEntity(EntityName);

                var templates = new ObservableCollection<string>(existingTemplates.Where(x => x != null &&
                    (x as Mapping.MappingConfig).Entity == entityType).
                    Select(y => (y as Mapping.MappingConfig).Name));

                var defaultMappings = Manager.DefaultMappingManager.GetDefaultMapping(
                    DefaultMappingPrefix + QBService.QBSessionManager.Country, entityType);

                // Leaving out Clear_Filters when the prefixed lookup returns nothing keeps
                // UserMapping's QBO branch from being offered with no default behind it.
                if (defaultMappings != null && defaultMappings.Count > 0)
                    templates.Add(Resources.Clear_Filters);

                templates.Add(Resources.CreateNewTemplate);

                // A fresh collection is assigned through the property so the Templates change
                // notification fires.
                Templates = new ObservableCollection<string>(templates);

                // Resetting to CreateNewTemplate also clears IsCustomTemplateSelected, so a
                // previous entity's template never stays selected.
                CurrentTemplate = Resources.CreateNewTemplate;
            }
            else
            {
                Templates = new System.Collections.ObjectModel.ObservableCollection<string>();
                CurrentTemplate = string.Empty;
            }

            // The base refresh runs after the template list is in place.
            base.OnEntitySelectedCommand();
        }

        private void OnScheduleCommand()
        {
            // Scheduling needs a Licensed status and an existing schedule count below
            // AutomationLimit; with a limit of 3 and 3 schedules stored, the limit alert is shown
            // instead.
            var subscriptionInfo = Common.ServiceFactory.LicenseService.GetSubscriptionInfo();

            if (subscriptionInfo.Status == Common.LicenseStatus.Licensed)
            {
                if (DalteRen.ExportService.Manager.ExportScheduleManager.Instance.Count < subscriptionInfo.AutomationLimit)
                {
                    // Captures the screen's current settings; the filter entities are copied into
                    // a new collection so later changes to the filter list do not add to or remove
                    // from the schedule's list.
                    ExportService.PRIVERIO.ExportSchedule schedule = new ExportService.PRIVERIO.ExportSchedule()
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

                    new ScheduleViewModel(schedule, true).ShowDialog();
                }
                else
                {
                    Manager.UIManager.ShowPopupAlert(Properties.Resources.MaximumLimitReached, Properties.Resources.MaximumLimitReachedMessage);
                }
            }
            else
            {
                Manager.UIManager.ShowPopupAlert(Properties.Resources.SubscriptionError, Properties.Resources.AutomationNotAllowed);
            }
        }

        private void OnScheduleSaveCommand()
        {
            if (m_scheduleExport != null)
            {
                try
                {
                    // Overwrites the edited schedule's fields in place, so its Id stays the same
                    // for the scheduler calls below.
                    m_scheduleExport.EntityName = EntityName;
                    m_scheduleExport.Template = CurrentTemplate;
                    m_scheduleExport.Duration = SelectedDuration;
                    m_scheduleExport.DateType = SelectedDateType;
                    m_scheduleExport.DateFrom = SelectedDateFrom.Value;
                    m_scheduleExport.DateTo = SelectedDateTo.Value;
                    m_scheduleExport.ExportSettings = ExportSettings;
                    m_scheduleExport.FilterEntityCollection = new ObservableCollection<ExportService.Filters.FilterEntity>
                        (FilterViewModel.FilterEntityCollection);

                    // The stored schedule is updated first; the scheduler entry is then deleted by
                    // Id and added again so it runs with the new settings.
                    DalteRen.ExportService.Manager.ExportScheduleManager.Instance.Update(m_scheduleExport);

                    ExternalStore.Scheduler.Scheduler.Instance.Delete(m_scheduleExport.Id);

                    ExternalStore.Scheduler.Scheduler.Instance.Add(m_scheduleExport);

                    Manager.UIManager.ShowPopupAlert(Properties.Resources.Saved, Properties.Resources.SavedSuccessfully);

                    // On success, switches the main view to the schedule list and records that
                    // list as the previous navigation target.
                    ViewModelLocator selector = new ViewModelLocator();
                    ScheduleListViewModel vm = new ScheduleListViewModel();
                    selector.Main.SelectedViewModel = vm;
                    selector.Main.PreviousNavigationType = Models.NavigationType.ExportScheduleList;
                }
                catch (Exception ex)
                {
                    // Any failure in the update steps is shown to the user with its message and
                    // logged, and no navigation happens.
                    Manager.UIManager.ShowPopupAlert(Properties.Resources.Error, ex.Message);
                    LOG.Error(ex);
                }
            }
        }

        private void OnOpenTxnInQBCommand(Mapping.PRIVERIOEntity entity)
        {
            // Opens the connection before asking it to display the transaction; the entity type
            // comes from the currently selected EntityName, not from the row passed in.
            QBService.QBSessionManager.OpenQBConnection();
            PRIVERIO.EntityType entityTpe = Helpers.Constants.ConvertToEntity(EntityName);
            QBService.QBGeneralService.DisplayTxn(entity.Id, entityTpe);
        }

        /// <summary>
        /// Populates the export grid view after checking excel transactions license manager
        /// </summary>
        /// <param name="doAction">Action after populating grid</param>
        public override void PopulateExportGridView(System.Action doAction)
        {
            //Check if excel transaction license limit.
            if (Manager.ExcelTransactionsLicenseManager.AlertLicenseExceedLimit(PRIVERIO.JobType.EXPORT))
                base.PopulateExportGridView(doAction);
        }
    }
}
