/*
 * Backs the modal dialog that creates or edits one scheduled export, holding the ExportSchedule
 * that the dialog's controls bind to and the command handlers they invoke. In create mode the
 * constructor and the frequency handler fill in default values and a generated report name; other
 * handlers update the schedule from file and folder pickers or check that a chosen export mode has
 * stored settings. On save, the schedule is validated, given a cron expression built from its
 * frequency and time, stored through ExportScheduleManager and then registered again with
 * Scheduler. Validate must pass before anything is stored, and ErrorMessage reports the first rule
 * that failed.
 */
using ExportService.PRIVERIO;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using Dalteren.Common;
using Dalteren.ExternalStore.Scheduler;
using DalteRen.ExportService.Manager;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Manager;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Input;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Uses the m_isCreate flag, the m_dialog window, ErrorMessage and FrequencyValue together with
    /// the handlers below; m_isCreate decides whether saving inserts a new schedule or overwrites
    /// the passed one.
    /// </summary>
    public class ScheduleViewModel : CommonScheduleViewModel
    {
        #region Variables

        static readonly SystemLogger LOG = SystemLogger.getLogger(typeof(ScheduleViewModel));
        ExportSchedule m_exportSchedule = null;
        /// <summary>
        /// Caption for the destination field, initially the folder prompt; OnExportToCommand
        /// switches it for the Email mode.
        /// </summary>
        string m_exportTo = Resources.SelectExportFolder;

        #endregion Variables

        #region Constructor

        public ScheduleViewModel(ExportSchedule exportSchedule, bool isCreate)
        {
            m_exportSchedule = exportSchedule;
            m_isCreate = isCreate;
            if (isCreate)
            {
                // New schedules default to a daily local CSV export, enabled, with a monthly day
                // of 1 already set in case the user switches to Monthly.
                m_exportSchedule.Frequency = "Daily";
                m_exportSchedule.MonthlyDate = 1;
                m_exportSchedule.ExportMode = "Local";
                // Slashes are replaced so the name contains no path separator, e.g. EntityName
                // "A/B" gives "A-B Export".
                m_exportSchedule.ReportName = (m_exportSchedule.EntityName + " Export").Replace("/", "-");
                m_exportSchedule.FileFormat = "CSV";
                m_exportSchedule.Enabled = true;
            }
            SaveCommand = new RelayCommand(OnSaveCommand);
            BrowseCommand = new RelayCommand(OnBrowseCommand);
            FrequencySelectedCommand = new RelayCommand(OnFrequencySelectedCommand);
            ExportToCommand = new RelayCommand(OnExportToCommand);
            BrowseCompanyFileCommand = new RelayCommand(OnBrowseCompanyFileCommand);
        }

        #endregion Constructor

        #region Properties

        public ExportSchedule ScheduleExport
        {
            get { return m_exportSchedule; }
            // Set raises a change only when a different schedule object is assigned, so handlers
            // that edit fields of the same object raise the change for ScheduleExport themselves.
            set { Set(() => ScheduleExport, ref m_exportSchedule, value); }
        }

        public string ExportTo
        {
            get { return m_exportTo; }
            set
            {
                Set(() => ExportTo, ref m_exportTo, value);
            }
        }

        public ICommand ExportToCommand { get; set; }

        public ICommand BrowseCompanyFileCommand { get; set; }

        #endregion Properties

        #region commands

        public override void ShowDialog()
        {
            m_dialog.Header = Resources.Schedule;
            m_dialog.Owner = System.Windows.Application.Current.MainWindow;
            ScheduleControl scheduleControl = new ScheduleControl();
            // The control binds directly to this view model, so its inputs edit ScheduleExport and
            // trigger the commands wired in the constructor.
            scheduleControl.DataContext = this;
            m_dialog.Content = scheduleControl;
            m_dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            // Blocks until the window closes, which OnSaveCommand does only after a successful
            // save.
            m_dialog.ShowDialog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnSaveCommand()
        {
            if (!Validate())
            {
                return;
            }
            try
            {
                // Trimming happens after validation, so the stored name and the duplicate lookup
                // below both use the trimmed form.
                ScheduleExport.ReportName = ScheduleExport.ReportName.Trim();
                ScheduleExport.CronExpression = GenerateCronExpression();
                if (m_isCreate)
                {
                    // A connection is opened only if none exists, and the new schedule records
                    // whichever company file is connected at save time.
                    if (QBService.QBSessionManager.ConnectedCompanyFile() == null) QBService.QBSessionManager.OpenQBConnection();
                    ScheduleExport.CompanyFilePath = QBService.QBSessionManager.ConnectedCompanyFile();

                    // Report names act as the key here: an existing schedule with the same name is
                    // either overwritten or the save is abandoned.
                    var existingSchedule = ExportScheduleManager.Instance.Get(ScheduleExport.ReportName);
                    if (existingSchedule == null)
                    {
                        ExportScheduleManager.Instance.Create(ScheduleExport);
                        // A count of one means this is the only schedule, so the schedule runner
                        // is started for it.
                        if (ExportScheduleManager.Instance.Count == 1)
                        {
                            ScheduleListViewModel.StartSchedules();
                        }
                    }
                    else
                    {
                        UserConfirmationViewModel userConfirmation = new UserConfirmationViewModel
                        {
                            Header = Resources.Warning,
                            Message = Resources.ScheduleExistsMessage,
                            OKText = Resources.Override,
                            CancelText = Resources.EnterNewName,
                        };

                        userConfirmation.ShowDialog();
                        if (userConfirmation.CanContinue)
                        {
                            // Overriding reuses the old Id so Update replaces that record instead
                            // of adding a second one with the same name.
                            ScheduleExport.Id = existingSchedule.Id;
                            ExportScheduleManager.Instance.Update(ScheduleExport);
                        }
                        else
                        {
                            // Cancel leaves the dialog open with nothing saved, so the user can
                            // enter a different name.
                            return;
                        }
                    }
                }
                else
                {
                    ExportScheduleManager.Instance.Update(ScheduleExport);
                }
                // Removing by Id before adding keeps a single scheduler entry per schedule, both
                // after edits and on first creation.
                Scheduler.Instance.Delete(ScheduleExport.Id);
                Scheduler.Instance.Add(ScheduleExport);

                UIManager.ShowPopupAlert(Resources.Saved, Resources.SavedSuccessfully, null);
                m_dialog.Close();
                if (m_isCreate)
                {
                    // Only after a create does the main view switch to a fresh schedule list,
                    // which shows the new entry.
                    ViewModelLocator locator = new ViewModelLocator();
                    ScheduleListViewModel scheduleList = new ScheduleListViewModel();
                    locator.Main.SelectedViewModel = scheduleList;
                    locator.Main.PreviousNavigationType = NavigationType.ExportScheduleList;
                }
            }
            catch (Exception ex)
            {
                // Any failure in storing or scheduling is shown and logged, and the dialog stays
                // open.
                UIManager.ShowPopupAlert(Resources.Error, ex.Message, null);
                LOG.Error(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool Validate()
        {
            // Checks run in a fixed order and stop at the first failure, whose message is put into
            // ErrorMessage.
            if (string.IsNullOrEmpty(ScheduleExport.ReportName))
            {
                ErrorMessage = Resources.ReportNameMessage;
                return false;
            }

            if (ScheduleExport.Frequency == "Weekly")
            {
                if (ScheduleExport.DaysOfWeek == null || ScheduleExport.DaysOfWeek.Count == 0)
                {
                    ErrorMessage = Resources.ChooseDaysMessage;
                    return false;
                }
            }

            if (ScheduleExport.Frequency == "Custom" && string.IsNullOrEmpty(ScheduleExport.CronExpression))
            {
                ErrorMessage = Resources.CronExpressionMessage;
                return false;
            }

            if (ScheduleExport.Frequency != "Custom")
            {
                if (!ScheduleExport.ScheduleTime.HasValue)
                {
                    ErrorMessage = Resources.ChooseScheduleTimeMessage;
                    return false;
                }

                // A time at exactly midnight is treated as not chosen and rejected.
                if (ScheduleExport.ScheduleTime.Value.TimeOfDay == TimeSpan.Zero)
                {
                    ErrorMessage = Resources.ChooseScheduleTimeMessage;
                    return false;
                }
            }

            if (string.IsNullOrEmpty(ScheduleExport.ExportMode))
            {
                ErrorMessage = Resources.ExportModeMessage;
                return false;
            }

            if (string.IsNullOrEmpty(ScheduleExport.ExportTo))
            {
                ErrorMessage = Resources.SelectExportFolder;
                return false;
            }

            // Clearing the message on success removes the text left by an earlier failed attempt.
            ErrorMessage = string.Empty;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnBrowseCommand()
        {
            using (FolderBrowserDialog ofd = new FolderBrowserDialog())
            {
                ofd.ShowNewFolderButton = true;
                DialogResult result = ofd.ShowDialog();
                if (result == DialogResult.OK)
                {
                    ScheduleExport.ExportTo = ofd.SelectedPath;
                    // ExportTo is changed inside the same object, so the change is raised
                    // explicitly for bindings that read through ScheduleExport.
                    RaisePropertyChanged(() => ScheduleExport);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnBrowseCompanyFileCommand()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.RestoreDirectory = true;
            dlg.ShowReadOnly = true;
            dlg.Filter = "Company Files (*.QBW)|*.QBW;";
            dlg.FilterIndex = 0;
            // Name validation is turned off and only one file can be picked; the filter limits the
            // list to the extension shown.
            dlg.ValidateNames = false;
            dlg.Multiselect = false;
            // Display OpenFileDialog by calling ShowDialog method 
            Nullable<bool> result = dlg.ShowDialog();

            // Get the selected file name 
            if (result == true && dlg.FileNames.Count() > 0)
            {
                // This path overrides the connected file that OnSaveCommand would otherwise record
                // for a new schedule.
                ScheduleExport.CompanyFilePath = dlg.FileName;
                RaisePropertyChanged(() => ScheduleExport);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnFrequencySelectedCommand()
        {
            if (m_isCreate)
            {
                // Only new schedules get a regenerated name, e.g. EntityName "Invoice" with Weekly
                // becomes "Invoice Weekly Export"; names of existing schedules are left alone.
                ScheduleExport.ReportName = String.Format("{0} {1} Export", ScheduleExport.EntityName, ScheduleExport.Frequency).Replace("/", "-");
                RaisePropertyChanged(() => ScheduleExport);
            }
            // FrequencyValue labels the extra input each frequency needs; Daily needs none and
            // leaves the previous label in place.
            if (ScheduleExport.Frequency == "Weekly")
            {
                FrequencyValue = "Days";
            }
            else if (ScheduleExport.Frequency == "Monthly")
            {
                FrequencyValue = "Date";
            }
            else if (ScheduleExport.Frequency == "Custom")
            {
                FrequencyValue = "Expression";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        string GenerateCronExpression()
        {
            // An unrecognised frequency leaves this empty and the empty string is returned.
            string cronMask = string.Empty;

            if (ScheduleExport.Frequency == "Daily")
            {
                // Fields are seconds, minutes, hours, day of month, month and day of week, so
                // 14:30 daily becomes "0 30 14 * * ?".
                cronMask = string.Format("0 {0} {1} * * ?", ScheduleExport.ScheduleTime?.TimeOfDay.Minutes, ScheduleExport.ScheduleTime?.TimeOfDay.Hours);
            }
            else if (ScheduleExport.Frequency == "Weekly")
            {
                // The day-of-month field is "?" and the chosen days are joined with commas into
                // the last field.
                cronMask = string.Format("0 {0} {1} ? * {2}", ScheduleExport.ScheduleTime?.TimeOfDay.Minutes, ScheduleExport.ScheduleTime?.TimeOfDay.Hours, string.Join(",", ScheduleExport.DaysOfWeek));
            }
            else if (ScheduleExport.Frequency == "Monthly")
            {
                // Runs on the MonthlyDate day each month, so 14:30 with a date of 1 becomes "0 30
                // 14 1 * ?".
                cronMask = string.Format("0 {0} {1} {2} * ?", ScheduleExport.ScheduleTime?.TimeOfDay.Minutes, ScheduleExport.ScheduleTime?.TimeOfDay.Hours, ScheduleExport.MonthlyDate);
            }
            else if (ScheduleExport.Frequency == "Custom")
            {
                // A custom expression is passed through unchanged; Validate has already rejected
                // an empty one.
                cronMask = ScheduleExport.CronExpression;
            }

            return cronMask;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnExportToCommand()
        {
            // For each remote mode without stored settings, the user is told, a settings dialog
            // opens, and the mode is then cleared so it has to be picked again.
            if (ScheduleExport.ExportMode == "FTP")    
            {
                if (ExternalStoreSettingsManager.GetFTPSetting() == null)
                {
                    UIManager.ShowPopupAlert(Resources.FTPSettingsHeader, Resources.FTPSettingsMessage, null);
                    new FTPSettingsViewModel().ShowDialog();
                    ScheduleExport.ExportMode = null;
                    RaisePropertyChanged(() => ScheduleExport);
                }
            }
            else if (ScheduleExport.ExportMode == "SFTP")
            {
                if (ExternalStoreSettingsManager.GetSFTPSetting() == null)
                {
                    UIManager.ShowPopupAlert(Resources.SFTPSettingsHeader, Resources.SFTPSettingsMessage, null);
                    new FTPSettingsViewModel().ShowDialog();
                    ScheduleExport.ExportMode = null;
                    RaisePropertyChanged(() => ScheduleExport);
                }
            }
            else if (ScheduleExport.ExportMode == "Google")
            {
                if (ExternalStoreSettingsManager.GetGoogleDriveSetting() == null)
                {
                    UIManager.ShowPopupAlert(Resources.GoogleDriveSettingsHeader, Resources.GoogleDriveSettingsMessage, null);
                    new GoogleDriveSettingsViewModel().ShowDialog();
                    ScheduleExport.ExportMode = null;
                    RaisePropertyChanged(() => ScheduleExport);
                }
            }
            else if (ScheduleExport.ExportMode == "DropBox")
            {
                if (ExternalStoreSettingsManager.GetDropBoxSetting() == null)
                {
                    UIManager.ShowPopupAlert(Resources.DropBoxSettingsHeader, Resources.DropBoxSettingsMessage, null);
                    new GoogleDriveSettingsViewModel().ShowDialog();
                    ScheduleExport.ExportMode = null;
                    RaisePropertyChanged(() => ScheduleExport);
                }
            }
            else if (ScheduleExport.ExportMode == "Email")
            {
                if (ExternalStoreSettingsManager.GetEmailSetting() == null)
                {
                    UIManager.ShowPopupAlert(Resources.EmailSettingsHeader, Resources.EmailSettingsMessage, null);
                    new EmailViewModel().ShowDialog();
                    ScheduleExport.ExportMode = null;
                    RaisePropertyChanged(() => ScheduleExport);
                }
            }
            // The null-conditional check handles an unset schedule; Email gets its own caption
            // while every other mode, including a cleared one, prompts for a folder.
            ExportTo = ScheduleExport?.ExportMode == "Email" ? Resources.EmailCconfigureMessage : Resources.SelectExportFolder;
        }

        #endregion commands        
    }
}
