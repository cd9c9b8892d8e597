/*
 * Backs the dialog that creates or edits one import schedule. The constructor either starts a
 * blank daily schedule or loads an existing one and restores its entity and mapping. The bound
 * EntityName, SelectedMapping and command handlers then edit the shared m_importSchedule object in
 * place. OnSaveCommand validates it, saves it through ImportScheduleManager (asking before
 * overwriting a schedule with the same name), and then re-registers it with ImportScheduler.
 */
using GalaSoft.MvvmLight.Command;
using CommonServiceLocator;
using DalteRen.ImportService.Manager;
using Dalteren.Common;
using Dalteren.ExternalStore.Scheduler;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.StaticData;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Constants = Dalteren.transactions.UI.WinUI.Helpers.Constants;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ImportScheduleViewModel : CommonScheduleViewModel
    {
        /// <summary>
        /// Shared by all instances; used only by the save handler to record exceptions.
        /// </summary>
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportScheduleViewModel));

        /// <summary>
        /// The one schedule object that every property and command edits; in edit mode it is the
        /// caller's instance, so changes land on it directly.
        /// </summary>
        private ImportService.PRIVERIO.ImportSchedule m_importSchedule;
        private string m_entityName;
        private MappingConfig m_selectedMapping;

        public ImportScheduleViewModel(ImportService.PRIVERIO.ImportSchedule importSchedule = null)
        {
            // LINQ sorting is stable, so the later descending sort on TxnOrList becomes the main
            // key, and entities with equal TxnOrList keep their EntityName order.
            AllEntities = new ObservableCollection<EntityMapping>(StaticDataProvider.Instance.Entities.ToEntityMapping().OrderBy(x => x.EntityName).OrderByDescending(y => y.TxnOrList));
            ImportSchedule = importSchedule;

            m_isCreate = importSchedule == null ? true : false;

            if (m_isCreate)
            {
                m_importSchedule = new ImportService.PRIVERIO.ImportSchedule();
                m_importSchedule.Frequency = Constants.Frequency.DAILY;
                // EntityName is still unset here, so the name starts from the literal suffix alone
                // until the EntityName setter rebuilds it.
                m_importSchedule.AutomationName = (m_importSchedule.EntityName + " - DAILY").Replace(" ", "-");
                m_importSchedule.Enabled = true;
            }
            else
            {
                // This must run before SelectedMapping is set, because the setter reloads
                // ApplicableSavedMappings and clears SelectedMapping.
                EntityName = importSchedule.EntityName;
                // The saved mapping is matched by name in the freshly loaded list; if none
                // matches, or the entity name was empty and no list was loaded, SelectedMapping
                // stays null and Validate will refuse to save.
                SelectedMapping = ApplicableSavedMappings?.FirstOrDefault(x => x.Name == importSchedule.MappingConfig.Name);
            }

            SaveCommand = new RelayCommand(OnSaveCommand);
            BrowseCommand = new RelayCommand(OnBrowseCommand);
            FrequencySelectedCommand = new RelayCommand(OnFrequencySelectedCommand);
        }

        public ObservableCollection<MappingConfig> ApplicableSavedMappings { get; set; }

        public ObservableCollection<EntityMapping> AllEntities { get; set; }

        public ImportService.PRIVERIO.ImportSchedule ImportSchedule
        {
            get
            {
                return m_importSchedule;
            }
            set
            {
                // MvvmLight's Set raises PropertyChanged only when the reference changes.
                Set(() => this.ImportSchedule, ref m_importSchedule, value);
            }
        }

        public string EntityName
        {
            get
            {
                return m_entityName;
            }
            set
            {
                Set(() => this.EntityName, ref m_entityName, value);
                if (!string.IsNullOrEmpty(m_entityName))
                {
                    Visibility mappingVisibility;
                    // The mapping list is reloaded for the new entity, and SelectedMapping is
                    // cleared so a mapping picked for the previous entity is not kept.
                    ApplicableSavedMappings = FieldMappingManager.GetApplicableSavedMappings(m_entityName, true, out mappingVisibility);
                    RaisePropertyChanged(() => ApplicableSavedMappings);
                    SelectedMapping = null;
                    m_importSchedule.EntityName = m_entityName;
                    // When creating, the name is rebuilt from entity and frequency, with every space replaced by
                    // the separator. For example, entity "Sales Receipt" with DAILY becomes "Sales
                    // Receipt - DAILY", and then has each space swapped for the separator.
                    if (m_isCreate)
                        m_importSchedule.AutomationName = string.Format("{0} - {1}", m_importSchedule.EntityName, m_importSchedule.Frequency).Replace(" ", Constants.DIRECTORYWATCHER_NAME_SEPERATOR);
                    // The entity and name are changed inside the same schedule object, so Set on
                    // ImportSchedule would not fire; the notification is raised by hand so
                    // bindings reread them.
                    RaisePropertyChanged(() => ImportSchedule);
                }
            }
        }

        public MappingConfig SelectedMapping
        {
            get
            {
                return m_selectedMapping;
            }
            set
            {
                Set(() => this.SelectedMapping, ref m_selectedMapping, value);
            }
        }

        /// <summary>
        /// The dialog is modal, so this call blocks until the save handler or the user closes it.
        /// </summary>
        public override void ShowDialog()
        {
            m_dialog.Header = Resources.Schedule;
            m_dialog.Owner = Application.Current.MainWindow;
            m_dialog.Content = new ImportScheduleControl
            {
                DataContext = this
            };
            m_dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_dialog.ShowDialog();
        }

        /// <summary>
        /// Any early return or exception leaves the dialog open, so the user can correct the input
        /// and try again.
        /// </summary>
        private void OnSaveCommand()
        {
            if (!Validate())
            {
                return;
            }
            try
            {
                // The name is trimmed before the duplicate lookup below, so the lookup uses the
                // same name that is saved.
                m_importSchedule.AutomationName = m_importSchedule.AutomationName.Trim();
                m_importSchedule.CronExpression = GenerateCronExpression();
                m_importSchedule.EntityName = m_entityName;
                m_importSchedule.MappingConfig = m_selectedMapping;

                // Create or update
                if (m_isCreate)
                {

                    // A new schedule records the connected company file, so a connection is opened
                    // first if none exists.
                    if (QBService.QBSessionManager.ConnectedCompanyFile() == null)
                    {
                        QBService.QBSessionManager.OpenQBConnection();
                    }

                    m_importSchedule.CompanyFilePath = QBService.QBSessionManager.ConnectedCompanyFile();
                    m_importSchedule.ScheduleCreatedTime = DateTime.Now;

                    var isSchedulePresent = ImportScheduleManager.Instance.Get(m_importSchedule.AutomationName);
                    if (isSchedulePresent == null)
                    {
                        ImportScheduleManager.Instance.Create(m_importSchedule);
                        // A count of one means this is the first stored schedule. The scheduler is
                        // started and the start/stop control is shown, but only if the automation
                        // view is the one currently selected.
                        if (ImportScheduleManager.Instance.Count == 1)
                        {
                            ImportAutomationViewModel.StartSchedules();
                            var automationViewModel = ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel as ImportAutomationViewModel;
                            if (automationViewModel != null)
                            {
                                automationViewModel.SchedulesStartStopControlVisibility = Visibility.Visible;
                            }
                        }
                    }
                    else
                    {
                        var ucvm = new UserConfirmationViewModel();
                        ucvm.Header = Resources.Warning;
                        ucvm.Message = Resources.ScheduleExistsMessage;
                        ucvm.OKText = Resources.Override;
                        ucvm.CancelText = Resources.EnterNewName;

                        ucvm.ShowDialog();

                        // Choosing Override reuses the existing Id, so the update replaces that
                        // stored schedule instead of adding a second one with the same name.
                        // Cancel returns and leaves the dialog open so a new name can be typed.
                        if (ucvm.CanContinue)
                        {
                            m_importSchedule.Id = isSchedulePresent.Id;
                            ImportScheduleManager.Instance.Update(m_importSchedule);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {
                    ImportScheduleManager.Instance.Update(m_importSchedule);
                }

                // The old registration is removed by Id before adding, so the scheduler runs the
                // saved frequency and time rather than keeping a stale copy.
                ImportScheduler.Instance.Delete(m_importSchedule.Id);
                ImportScheduler.Instance.Add(m_importSchedule);
                UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully);
                m_dialog.Close();
            }
            catch (Exception ex)
            {
                UIManager.ShowPopupAlert(Resources.Error, ex.Message);
                LOG.Error(ex);
            }
        }

        /// <summary>
        /// Checks run in a fixed order, and only the first failure's message is shown. ErrorMessage
        /// is cleared when all checks pass.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrEmpty(m_entityName))
            {
                ErrorMessage = Resources.QuickBooksTypeMessage;
                return false;
            }

            if (m_selectedMapping == null)
            {
                ErrorMessage = Resources.SavedMappingMessage;
                return false;
            }

            // Only CRON needs a user-typed expression; DAILY gets its expression built during
            // save.
            if (m_importSchedule.Frequency == Constants.Frequency.CRON && string.IsNullOrEmpty(m_importSchedule.CronExpression))
            {
                ErrorMessage = Resources.CronExpressionMessage;
                return false;
            }

            if (string.IsNullOrEmpty(m_importSchedule.AutomationName))
            {
                ErrorMessage = Resources.AutomationNameMessage;
                return false;
            }

            if (string.IsNullOrEmpty(m_importSchedule.Folder))
            {
                ErrorMessage = Resources.SelectImportFolder;
                return false;
            }

            ErrorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// DAILY is built from the chosen time, and CRON passes the user's text through unchanged.
        /// Any other frequency yields an empty string.
        /// </summary>
        private string GenerateCronExpression()
        {
            string cronExpression = string.Empty;
            if (m_importSchedule.Frequency == Constants.Frequency.DAILY)
            {
                cronExpression = SchedulesManager.GenerateCronExpression("DAILY", m_importSchedule.Time);
            }
            else if (m_importSchedule.Frequency == Constants.Frequency.CRON)
            {
                cronExpression = m_importSchedule.CronExpression;
            }
            return cronExpression;
        }

        private void OnBrowseCommand()
        {
            // The WinForms dialog is disposable, so it is released by the using block once a path
            // has been read.
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.ShowNewFolderButton = true;

                // On cancel, the folder keeps its previous value.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    m_importSchedule.Folder = dialog.SelectedPath;
                    RaisePropertyChanged(() => ImportSchedule);
                }
            }
        }

        /// <summary>
        /// In create mode the name follows the same format as the EntityName setter, so changing
        /// the frequency from DAILY to CRON swaps only the suffix. An edited schedule keeps its
        /// saved name.
        /// </summary>
        private void OnFrequencySelectedCommand()
        {
            if (m_isCreate)
            {
                m_importSchedule.AutomationName = string.Format("{0} - {1}", m_importSchedule.EntityName, m_importSchedule.Frequency).Replace(" ", Constants.DIRECTORYWATCHER_NAME_SEPERATOR);
                RaisePropertyChanged(() => ImportSchedule);
            }

            // For CRON, FrequencyValue is given a prompt text; other frequencies leave its current
            // value unchanged.
            if (m_importSchedule.Frequency == Constants.Frequency.CRON)
            {
                FrequencyValue = @"What is my cromtab expression?";
            }
        }
    }
}
