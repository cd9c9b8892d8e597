/*
 * Backs a modal dialog that creates or edits an import schedule. With no schedule passed, the
 * constructor starts in create mode with a new schedule; otherwise it loads that schedule's entity
 * and matching saved mapping. Picking an entity reloads the saved mappings for it and clears the
 * chosen one, and in create mode entity or frequency changes rebuild the automation name. Saving
 * validates the inputs and fills in the cron expression, entity and mapping. It then stores the
 * schedule through ImportScheduleManager, asking before it overwrites a schedule with the same
 * name, and registers it again with ImportScheduler. The ImportSchedule object is edited in place,
 * so the code raises PropertyChanged for ImportSchedule by hand to refresh bound fields.
 */
using GalaSoft.MvvmLight.Command;
using ImportService.PRIVERIO;
using CommonServiceLocator;
using QBService;
using Dalteren.Common;
using Dalteren.ExternalStore.Scheduler;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.StaticData;
using DalteRen.ImportService.Manager;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    #pragma warning disable
    public class ImportScheduleViewModel : CommonScheduleViewModel
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportScheduleViewModel));
        private ImportSchedule m_importSchedule;
        private string m_entityName;
        private MappingConfig m_selectedMapping;
        private ObservableCollection<MappingConfig> m_applicableSavedMappings;
        private ObservableCollection<EntityMapping> m_allEntities;

        public ImportScheduleViewModel(ImportSchedule importSchedule = null)
        {
            // OrderBy is stable, so the OrderByDescending that follows makes TxnOrList the main
            // key, and entities that share a TxnOrList value stay in EntityName order.
            AllEntities = new ObservableCollection<EntityMapping>(StaticDataProvider.Instance.Entities.ToEntityMapping().OrderBy(x => x.EntityName).OrderByDescending(y => y.TxnOrList));

            // In create mode this sets the field to null first, and the lines below then replace
            // it with a new schedule.
            this.ImportSchedule = importSchedule;
            m_isCreate = importSchedule == null;

            if (m_isCreate)
            {
                m_importSchedule = new ImportSchedule();
                // The default frequency is the value that GenerateCronExpression turns into a
                // fixed cron string.
                m_importSchedule.Frequency = j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(154764);
                // EntityName is still null on a new schedule, and Concat treats null as empty, so
                // the first name is just the fixed suffix after the replacement.
                m_importSchedule.AutomationName = string.Concat(m_importSchedule.EntityName, j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(154914))
                    .Replace(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(1152), j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(56));
                m_importSchedule.Enabled = true;
            }
            else
            {
                // This must run after ImportSchedule is assigned, because the EntityName setter
                // writes into m_importSchedule. The stored AutomationName is kept.
                EntityName = importSchedule.EntityName;
                // This must come after EntityName, because the EntityName setter sets
                // SelectedMapping to null. The match is by mapping name, and with no entity name
                // the list stays null, so the selection stays null.
                SelectedMapping = ApplicableSavedMappings?.FirstOrDefault(x => x.Name == importSchedule.MappingConfig.Name);
            }

            SaveCommand = new RelayCommand(OnSaveCommand);
            BrowseCommand = new RelayCommand(OnBrowseCommand);
            FrequencySelectedCommand = new RelayCommand(OnFrequencySelectedCommand);
        }

        /// <summary>
        /// These are plain auto-style properties with no change notification. After it reassigns
        /// ApplicableSavedMappings, the EntityName setter raises its PropertyChanged itself.
        /// </summary>
        public ObservableCollection<MappingConfig> ApplicableSavedMappings { get => m_applicableSavedMappings; set => m_applicableSavedMappings = value; }
        public ObservableCollection<EntityMapping> AllEntities { get => m_allEntities; set => m_allEntities = value; }

        public ImportSchedule ImportSchedule
        {
            get
            {
                return m_importSchedule;
            }

            set
            {
                Set(() => ImportSchedule, ref m_importSchedule, value);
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
                // The bool result of Set is ignored, so giving the same name again still reloads
                // the mappings and clears the selection.
                Set(() => EntityName, ref m_entityName, value);

                // A null or empty name updates only the field. The schedule and the mapping list
                // keep their old values.
                if (!string.IsNullOrEmpty(m_entityName))
                {
                    // fetch all stored mappings for the selected entity name.
                    Visibility visibility;
                    // The mapping list is reloaded for each entity, and a mapping chosen earlier
                    // is cleared.
                    ApplicableSavedMappings = FieldMappingManager.GetApplicableSavedMappings(m_entityName, true, out visibility);
                    RaisePropertyChanged(() => ApplicableSavedMappings);
                    SelectedMapping = null;

                    m_importSchedule.EntityName = m_entityName;
                    // The name uses the same format and replacement as OnFrequencySelectedCommand,
                    // so whichever of the two runs last decides the generated name.
                    if (m_isCreate)
                        m_importSchedule.AutomationName = string.Format(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(154930), m_importSchedule.EntityName, m_importSchedule.Frequency).Replace(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(1152), j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(56));

                    // The schedule's properties were changed in place and the reference did not
                    // change, so this raise is needed for bound controls to show the new values.
                    RaisePropertyChanged(() => ImportSchedule);
                }
            }
        }

        /// <summary>
        /// The selection goes into the schedule only in OnSaveCommand. Validate rejects a null
        /// selection.
        /// </summary>
        public MappingConfig SelectedMapping
        {
            get
            {
                return m_selectedMapping;
            }

            set
            {
                Set(() => SelectedMapping, ref m_selectedMapping, value);
            }
        }

        /// <summary>
        /// The control binds to this view model. ShowDialog blocks until OnSaveCommand closes the
        /// dialog or the user closes it.
        /// </summary>
        public override void ShowDialog()
        {
            m_dialog.Header = Resources.Schedule;
            m_dialog.Owner = System.Windows.Application.Current.MainWindow;
            m_dialog.Content = new ImportScheduleControl
            {
                DataContext = this
            };

            m_dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_dialog.ShowDialog();
        }

        private void OnSaveCommand()
        {
            // If validation fails, nothing is saved, and Validate has set ErrorMessage for the
            // dialog to show.
            if (Validate())
            {
                try
                {
                    // The name is trimmed before the duplicate lookup, so names that differ only
                    // by outer spaces are treated as the same schedule.
                    m_importSchedule.AutomationName = m_importSchedule.AutomationName.Trim();
                    m_importSchedule.CronExpression = GenerateCronExpression();
                    m_importSchedule.EntityName = m_entityName;
                    m_importSchedule.MappingConfig = m_selectedMapping;

                    if (m_isCreate)
                    {
                        // A connection is opened only when no company file is connected. The path
                        // stored below is whatever ConnectedCompanyFile returns after that.
                        if (QBSessionManager.ConnectedCompanyFile() == null)
                        {
                            QBSessionManager.OpenQBConnection();
                        }

                        m_importSchedule.CompanyFilePath = QBSessionManager.ConnectedCompanyFile();
                        m_importSchedule.ScheduleCreatedTime = DateTime.Now;

                        // In create mode the automation name decides whether this is a new
                        // schedule or a clash with an existing one.
                        var schedule = ImportScheduleManager.Instance.Get(m_importSchedule.AutomationName);
                        if (schedule == null)
                        {
                            ImportScheduleManager.Instance.Create(m_importSchedule);

                            // A count of 1 means the schedule just created is the only one, so the
                            // schedules are started here and the start/stop control is shown. That
                            // control is shown only if the automation view is the one selected.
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
                            UserConfirmationViewModel userConfirmationViewModel = new UserConfirmationViewModel
                            {
                                Header = Resources.Warning,
                                Message = Resources.ScheduleExistsMessage,
                                OKText = Resources.Override,
                                CancelText = Resources.EnterNewName
                            };

                            userConfirmationViewModel.ShowDialog();

                            if (userConfirmationViewModel.CanContinue)
                            {
                                // Taking over the existing Id makes Update replace the stored
                                // schedule with the same name and not add a second one.
                                m_importSchedule.Id = schedule.Id;
                                ImportScheduleManager.Instance.Update(m_importSchedule);
                            }
                            else
                            {
                                // Returning leaves the dialog open so the user can enter another
                                // name. The fields copied above stay on the schedule.
                                return;
                            }
                        }
                    }
                    else
                    {
                        // In edit mode the schedule keeps the Id it was loaded with, so no name
                        // lookup is made.
                        ImportScheduleManager.Instance.Update(m_importSchedule);
                    }

                    // delete existing entry if any
                    ImportScheduler.Instance.Delete(m_importSchedule.Id);
                    // add to scheduler
                    ImportScheduler.Instance.Add(m_importSchedule);

                    // The success alert and the close happen only after both storage and scheduler
                    // registration finish without an exception.
                    UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully, null);

                    m_dialog.Close();
                }
                catch (Exception e)
                {
                    // On any exception the message is shown and logged, and the dialog stays open.
                    UIManager.ShowPopupAlert(Resources.Error, e.Message, null);
                    LOG.Error(e);
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order and only the first failure is reported. For example,
        /// with no entity and no folder, only the entity-type message is set.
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

            // Only the frequency that takes a cron entered by the user needs CronExpression here,
            // because GenerateCronExpression copies that value as it is.
            if (m_importSchedule.Frequency == j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(154836) && string.IsNullOrEmpty(m_importSchedule.CronExpression))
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

            // ErrorMessage is cleared on success so that an earlier failure message does not stay
            // shown.
            ErrorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// The default frequency gives a fixed cron string and the user-cron frequency keeps the
        /// entered expression. Any other frequency gives an empty string.
        /// </summary>
        private string GenerateCronExpression()
        {
            string cron = string.Empty;

            if (m_importSchedule.Frequency == j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(154764))
            {
                cron = j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(154948);
            }
            else if (m_importSchedule.Frequency == j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(154836))
            {
                cron = m_importSchedule.CronExpression;
            }

            return cron;
        }

        private void OnBrowseCommand()
        {
            using (var browser = new FolderBrowserDialog())
            {
                browser.ShowNewFolderButton = true;

                // Cancelling the dialog leaves any folder chosen earlier unchanged. Validate needs
                // a folder to be set.
                if (browser.ShowDialog() == DialogResult.OK)
                {
                    m_importSchedule.Folder = browser.SelectedPath;
                    // Folder was set on the shared schedule object, so the dialog is told that
                    // ImportSchedule changed in order to show the path.
                    RaisePropertyChanged(() => ImportSchedule);
                }
            }
        }

        private void OnFrequencySelectedCommand()
        {
            // Only new schedules get a generated name. In edit mode the stored name is kept when
            // the frequency changes.
            if (m_isCreate)
            {
                m_importSchedule.AutomationName = string.Format(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(154930), m_importSchedule.EntityName, m_importSchedule.Frequency).Replace(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(1152), j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(56));
                RaisePropertyChanged(() => ImportSchedule);
            }

            // FrequencyValue is set to a fixed string only for the user-cron frequency. Other
            // frequencies leave it unchanged.
            if (m_importSchedule.Frequency == j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(154836))
            {
                FrequencyValue = j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(154986);
            }
        }
    }
    #pragma warning restore
}
