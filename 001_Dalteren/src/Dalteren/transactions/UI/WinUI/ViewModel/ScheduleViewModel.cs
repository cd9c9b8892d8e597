/*
 * Drives the dialog that creates or edits an export schedule. It fills in defaults for a new
 * schedule, lets the user pick the destination folder, company file, frequency and export mode,
 * and validates the fields. On save it derives a cron expression, stores the schedule through
 * ExportScheduleManager and registers it again with Scheduler. The bound ExportSchedule is edited
 * in place, so the caller's object carries every change made in the dialog. Each command handler
 * reports changes by raising a property change for ScheduleExport.
 */
using ExportService.PRIVERIO;
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.ExternalStore.Scheduler;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using DalteRen.ExportService.Manager;
using DalteRen.ExternalStore.Manager;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ScheduleViewModel : CommonScheduleViewModel
    {
        /// <summary>
        /// A single logger shared by all instances; it is used only when saving throws.
        /// </summary>
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(ScheduleViewModel));
        /// <summary>
        /// This is the schedule object passed to the constructor, not a copy. Every handler writes
        /// its fields directly.
        /// </summary>
        private ExportSchedule m_exportSchedule;
        /// <summary>
        /// This value is kept apart from the schedule's own ExportTo. OnExportToCommand sets it,
        /// and Validate never reads it.
        /// </summary>
        private string m_exportTo = string.Empty;
        public System.Windows.Input.ICommand ExportToCommand { get; set; }
        public System.Windows.Input.ICommand BrowseCompanyFileCommand { get; set; }
        /// <summary>
        /// Setting a new instance raises a change notification, but the handlers below change
        /// members of the existing instance and then raise the notification by hand.
        /// </summary>
        public ExportSchedule ScheduleExport
        {
            get
            {
                return m_exportSchedule;
            }
            set
            {
                Set(() => ScheduleExport, ref m_exportSchedule, value);
            }
        }

        public string ExportTo
        {
            get { return m_exportTo; }
            set { Set(() => ExportTo, ref m_exportTo, value); }
        }

        /// <summary>
        /// The isCreate flag decides whether defaults are applied here and later whether saving
        /// checks for a name clash. It also decides whether the report name follows the chosen
        /// frequency.
        /// </summary>
        public ScheduleViewModel(ExportSchedule exportSchedule, bool isCreate)
        {
            m_exportSchedule = exportSchedule;
            m_isCreate = isCreate;
            // Defaults apply only to new schedules, so editing never overwrites stored values.
            // MonthlyDate is preset to the first so that a later switch to Monthly already has a
            // date.
            if (isCreate)
            {
                m_exportSchedule.Frequency = Constants.Schedule.Frequency.Daily;
                m_exportSchedule.MonthlyDate = 1;
                m_exportSchedule.ExportMode = ExportMode.Local;
                // Backslashes in the entity name are replaced with hyphens in the report name.
                m_exportSchedule.ReportName = string.Concat(m_exportSchedule.EntityName, " - Monthly").Replace(Constants.Symbols.Backslash, Constants.Symbols.Hyphen);
                m_exportSchedule.FileFormat = Constants.ExportFormat.CSV;
                m_exportSchedule.Enabled = true;
            }
            // The command properties are set before the dialog is shown, so the bindings in
            // ScheduleControl find them.
            SaveCommand = new RelayCommand(OnSaveCommand);
            BrowseCommand = new RelayCommand(OnBrowseCommand);
            FrequencySelectedCommand = new RelayCommand(OnFrequencySelectedCommand);
            ExportToCommand = new RelayCommand(OnExportToCommand);
            BrowseCompanyFileCommand = new RelayCommand(OnBrowseCompanyFileCommand);
        }

        /// <summary>
        /// Uses this view model as the DataContext of a new ScheduleControl and shows it modally,
        /// centred on the main window. The call blocks until OnSaveCommand or the user closes the
        /// dialog.
        /// </summary>
        public override void ShowDialog()
        {
            m_dialog.Header = Properties.Resources.Schedule;
            m_dialog.Owner = System.Windows.Application.Current.MainWindow;
            ScheduleControl scheduleControl = new ScheduleControl();
            scheduleControl.DataContext = this;
            m_dialog.Content = scheduleControl;
            m_dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_dialog.ShowDialog();
        }

        private void OnSaveCommand()
        {
            // A failed validation has already set ErrorMessage for the view, so the dialog stays
            // open with nothing saved.
            if (!Validate())
            {
                return;
            }
            try
            {
                m_exportSchedule.ReportName = m_exportSchedule.ReportName.Trim();
                // Validate has already rejected an empty expression for Advanced, and
                // GenerateCronExpression returns that expression unchanged. For the other
                // frequencies it overwrites any stored expression with one built from the time
                // fields.
                m_exportSchedule.CronExpression = GenerateCronExpression();
                if (m_isCreate)
                {
                    // A new schedule is tied to the company file open in the session. A connection
                    // is opened first if none exists, and the result then replaces any path picked
                    // with the browse command.
                    if (QBService.QBSessionManager.ConnectedCompanyFile() == null)
                    {
                        QBService.QBSessionManager.OpenQBConnection();
                    }
                    m_exportSchedule.CompanyFilePath = QBService.QBSessionManager.ConnectedCompanyFile();
                    // Report names act as the key for finding an existing schedule, so a new
                    // schedule whose name is already stored leads to the overwrite prompt.
                    var existingSchedule = ExportScheduleManager.Instance.Get(m_exportSchedule.ReportName);
                    if (existingSchedule == null)
                    {
                        ExportScheduleManager.Instance.Create(m_exportSchedule);
                        // Upon creation of schedule for first time, start scheduler so that schedule gets executed.
                        if (ExportScheduleManager.Instance.Count == 1)
                        {
                            ScheduleListViewModel.StartSchedules();
                        }
                    }
                    else
                    {
                        // The OK button offers to overwrite and Cancel asks for a new name, so
                        // CanContinue being true means the existing schedule is replaced.
                        UserConfirmationViewModel userConfirmationViewModel = new UserConfirmationViewModel()
                        {
                            Header = Properties.Resources.Warning,
                            Message = Properties.Resources.ScheduleExistsMessage,
                            OKText = Properties.Resources.Override,
                            CancelText = Properties.Resources.EnterNewName
                        };
                        userConfirmationViewModel.ShowDialog();
                        if (userConfirmationViewModel.CanContinue)
                        {
                            // Copying the existing Id makes Update replace the stored record
                            // instead of adding a second one with the same name.
                            m_exportSchedule.Id = existingSchedule.Id;
                            ExportScheduleManager.Instance.Update(m_exportSchedule);
                        }
                        else
                        {
                            // Returning here keeps the dialog open with nothing saved, so the user
                            // can enter another name.
                            return;
                        }
                    }
                }
                else
                {
                    ExportScheduleManager.Instance.Update(m_exportSchedule);
                }
                // Deleting by Id and then adding registers the saved version as the scheduler's
                // entry for this schedule. For an edit this covers a changed time or frequency.
                Scheduler.Instance.Delete(m_exportSchedule.Id);
                Scheduler.Instance.Add(m_exportSchedule);
                UIManager.ShowPopupAlert(Properties.Resources.Saved, Properties.Resources.SavedSuccessfully);
                // The dialog closes only after the store and the scheduler both succeed. If either
                // throws, the catch below keeps it open.
                m_dialog.Close();
                if (m_isCreate)
                {
                    // After a new schedule is created, the main view switches to a fresh schedule
                    // list through a new ViewModelLocator. The previous navigation type is set to
                    // the export schedule list.
                    ViewModelLocator viewModel = new ViewModelLocator();
                    ScheduleListViewModel scheduleListViewModel = new ScheduleListViewModel();
                    viewModel.Main.SelectedViewModel = scheduleListViewModel;
                    viewModel.Main.PreviousNavigationType = NavigationType.ExportScheduleList;
                }
            }
            catch (Exception ex)
            {
                // The exception message is shown to the user and the exception is logged. Because
                // the dialog is not closed, whatever was stored before the failure stays stored.
                UIManager.ShowPopupAlert(Properties.Resources.Error, ex.Message);
                LOG.Error(ex);
            }
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure. Only that failure's
        /// message is put in ErrorMessage; a full pass clears it.
        /// </summary>
        private bool Validate()
        {
            if (string.IsNullOrEmpty(m_exportSchedule.ReportName))
            {
                ErrorMessage = Properties.Resources.ReportNameMessage;
                return false;
            }
            if (m_exportSchedule.Frequency == Constants.Schedule.Frequency.Weekly)
            {
                // A null list and an empty list are both treated as no days chosen.
                if (m_exportSchedule.DaysOfWeek == null || m_exportSchedule.DaysOfWeek.Count == 0)
                {
                    ErrorMessage = Properties.Resources.ChooseDaysMessage;
                    return false;
                }
            }
            if (m_exportSchedule.Frequency == Constants.Schedule.Frequency.Advanced)
            {
                if (string.IsNullOrEmpty(m_exportSchedule.CronExpression))
                {
                    ErrorMessage = Properties.Resources.CronExpressionMessage;
                    return false;
                }
            }
            if (m_exportSchedule.Frequency != Constants.Schedule.Frequency.Advanced)
            {
                // A time whose time of day is exactly midnight counts the same as no time. For
                // example, 00:00 is rejected while 00:01 passes.
                if (!m_exportSchedule.ScheduleTime.HasValue || m_exportSchedule.ScheduleTime.Value.TimeOfDay == TimeSpan.Zero)
                {
                    ErrorMessage = Properties.Resources.ChooseScheduleTimeMessage;
                    return false;
                }
            }
            if (string.IsNullOrEmpty(m_exportSchedule.ExportMode))
            {
                ErrorMessage = Properties.Resources.ExportModeMessage;
                return false;
            }
            // This checks the schedule's own destination, which the folder browser sets, not the
            // view model's ExportTo property.
            if (string.IsNullOrEmpty(m_exportSchedule.ExportTo))
            {
                ErrorMessage = Properties.Resources.SelectExportFolder;
                return false;
            }
            ErrorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Cancelling the folder dialog leaves the current destination as it is. The using block
        /// disposes the WinForms dialog once it returns.
        /// </summary>
        private void OnBrowseCommand()
        {
            // Show the FolderBrowserDialog.
            using (System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog())
            {
                fbd.ShowNewFolderButton = true;
                System.Windows.Forms.DialogResult result = fbd.ShowDialog();
                if (result == DialogResult.OK)
                {
                    m_exportSchedule.ExportTo = fbd.SelectedPath;
                    // The schedule object is changed in place, so the change is raised for
                    // ScheduleExport so bindings read its new path.
                    RaisePropertyChanged(() => ScheduleExport);
                }
            }
        }

        /// <summary>
        /// The WPF OpenFileDialog returns a nullable bool, so only an explicit true counts as a
        /// choice. Cancel or a closed window gives false or null and changes nothing.
        /// </summary>
        private void OnBrowseCompanyFileCommand()
        {
            Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();
            fileDialog.RestoreDirectory = true;
            fileDialog.ShowReadOnly = true;
            fileDialog.Filter = Constants.ImportExport.QBFilter;
            fileDialog.FilterIndex = 0;
            fileDialog.ValidateNames = false;
            fileDialog.Multiselect = false;
            var result = fileDialog.ShowDialog();
            if (result == true)
            {
                // With Multiselect off, at most one name comes back, and FileName holds it.
                if (fileDialog.FileNames.Count() > 0)
                {
                    m_exportSchedule.CompanyFilePath = fileDialog.FileName;
                    RaisePropertyChanged(() => ScheduleExport);
                }
            }
        }

        /// <summary>
        /// Set the frequency value text
        /// </summary>
        private void OnFrequencySelectedCommand()
        {
            // Only new schedules are renamed after the frequency, so a saved name is never changed
            // by editing. The name is the entity name, a spaced hyphen, and the frequency text,
            // with backslashes replaced.
            if (m_isCreate)
            {
                m_exportSchedule.ReportName =
                string.Format("{0} - {1}", m_exportSchedule.EntityName, m_exportSchedule.Frequency)
                .Replace(Constants.Symbols.Backslash, Constants.Symbols.Hyphen);
                RaisePropertyChanged(() => ScheduleExport);
            }

            // Daily matches none of these branches and has no extra value field, so FrequencyValue
            // keeps its previous text.
            if (m_exportSchedule.Frequency == Constants.Schedule.Frequency.Weekly)
            {
                FrequencyValue = Properties.Resources.DaysOfWeek;
            }
            else if (m_exportSchedule.Frequency == Constants.Schedule.Frequency.Monthly)
            {
                FrequencyValue = Properties.Resources.Date;
            }
            else if (m_exportSchedule.Frequency == Constants.Schedule.Frequency.Advanced)
            {
                FrequencyValue = Properties.Resources.CronExpression;
            }
        }

        /// <summary>
        /// Each preset format gets the minutes as argument 0 and the hours as argument 1; weekly
        /// and monthly add a third argument. For example, a time of 14:30 passes 30 and 14. A
        /// frequency that matches no branch yields an empty string.
        /// </summary>
        private string GenerateCronExpression()
        {
            string cronExpression = string.Empty;
            if (m_exportSchedule.Frequency == Constants.Schedule.Frequency.Daily)
            {
                cronExpression = string.Format(Constants.Schedule.CronExpression.Daily,
                                            m_exportSchedule.ScheduleTime?.TimeOfDay.Minutes,
                                            m_exportSchedule.ScheduleTime?.TimeOfDay.Hours
                                            );
            }
            else if (m_exportSchedule.Frequency == Constants.Schedule.Frequency.Weekly)
            {
                // The chosen days are joined with a comma into the third argument, in the order
                // the list holds them.
                cronExpression = string.Format(Constants.Schedule.CronExpression.Weekly,
                                            m_exportSchedule.ScheduleTime?.TimeOfDay.Minutes,
                                            m_exportSchedule.ScheduleTime?.TimeOfDay.Hours,
                                            string.Join(Constants.Symbols.Comma, m_exportSchedule.DaysOfWeek)
                                            );
            }
            else if (m_exportSchedule.Frequency == Constants.Schedule.Frequency.Monthly)
            {
                // The third argument is MonthlyDate, which a new schedule starts at 1.
                cronExpression = string.Format(Constants.Schedule.CronExpression.Monthly,
                                            m_exportSchedule.ScheduleTime?.TimeOfDay.Minutes,
                                            m_exportSchedule.ScheduleTime?.TimeOfDay.Hours,
                                            m_exportSchedule.MonthlyDate
                                            );
            }
            else if (m_exportSchedule.Frequency == Constants.Schedule.Frequency.Advanced)
            {
                // Advanced uses the user's text as it is, with no parsing or checking beyond the
                // non-empty test in Validate.
                cronExpression = m_exportSchedule.CronExpression;
            }
            return cronExpression;
        }

        /// <summary>
        /// For each remote mode, a missing stored setting triggers an alert and then the matching
        /// settings dialog. The mode is then cleared whether or not the user saved settings, so the
        /// user must pick the mode again and Validate blocks saving in the meantime. Local matches
        /// none of the branches and needs no settings.
        /// </summary>
        private void OnExportToCommand()
        {
            if (m_exportSchedule.ExportMode == ExportMode.FTP)
            {
                if (ExternalStoreSettingsManager.GetFTPSetting() == null)
                {
                    UIManager.ShowPopupAlert(Properties.Resources.FTPSettingsHeader, Properties.Resources.FTPSettingsMessage);
                    new FTPSettingsViewModel().ShowDialog();
                    m_exportSchedule.ExportMode = null;
                    RaisePropertyChanged(() => ScheduleExport);
                }
            }
            else if (m_exportSchedule.ExportMode == ExportMode.SFTP)
            {
                if (ExternalStoreSettingsManager.GetSFTPSetting() == null)
                {
                    UIManager.ShowPopupAlert(Properties.Resources.SFTPSettingsHeader, Properties.Resources.SFTPSettingsMessage);
                    new FTPSettingsViewModel().ShowDialog();
                    m_exportSchedule.ExportMode = null;
                    RaisePropertyChanged(() => ScheduleExport);
                }
            }
            else if (m_exportSchedule.ExportMode == ExportMode.GoogleDrive)
            {
                if (ExternalStoreSettingsManager.GetGoogleDriveSetting() == null)
                {
                    UIManager.ShowPopupAlert(Properties.Resources.GoogleDriveSettingsHeader, Properties.Resources.GoogleDriveSettingsMessage);
                    new GoogleDriveSettingsViewModel().ShowDialog();
                    m_exportSchedule.ExportMode = null;
                    RaisePropertyChanged(() => ScheduleExport);
                }
            }
            else if (m_exportSchedule.ExportMode == ExportMode.DropBox)
            {
                if (ExternalStoreSettingsManager.GetDropBoxSetting() == null)
                {
                    UIManager.ShowPopupAlert(Properties.Resources.DropBoxSettingsHeader, Properties.Resources.DropBoxSettingsMessage);
                    new GoogleDriveSettingsViewModel().ShowDialog();
                    m_exportSchedule.ExportMode = null;
                    RaisePropertyChanged(() => ScheduleExport);
                }
            }
            else if (m_exportSchedule.ExportMode == ExportMode.Email)
            {
                if (ExternalStoreSettingsManager.GetEmailSetting() == null)
                {
                    UIManager.ShowPopupAlert(Properties.Resources.EmailSettingsHeader, Properties.Resources.EmailSettingsMessage);
                    new EmailViewModel().ShowDialog();
                    m_exportSchedule.ExportMode = null;
                    RaisePropertyChanged(() => ScheduleExport);
                }
            }
            // For Email, ExportTo is filled from a constant file name; for any other mode, or when
            // the mode was just cleared, it becomes empty.
            ExportTo = (m_exportSchedule?.ExportMode == ExportMode.Email) ?
                            Constants.ExportScheduleExportedFrom.FileName :
                            string.Empty;
        }
    }
}
