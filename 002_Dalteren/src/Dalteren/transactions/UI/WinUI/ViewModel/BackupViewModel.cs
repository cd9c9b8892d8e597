/*
 * Adapts the online migration flow for backups. It sets the caption, a default migration option
 * and three backup step titles, and adds a destination folder that must be chosen before step 1 is
 * enabled. SetMigrationFolder copies that folder into the base's migration folder.
 */
using GalaSoft.MvvmLight.Command;
using Dalteren.transactions.UI.WinUI.Models;
using System.Windows;
using System.Windows.Input;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class BackupViewModel : OnlineMigrationViewModel
    {
        private string caption;

        public BackupViewModel() : base()
        {
            caption = Properties.Resources.NavButton_Backup;
            BrowseCommand = new RelayCommand(OnBrowseCommand);
            NewBackupCommand = new RelayCommand(OnNewBackup);

            // Preselecting this option means only the two dates and the folder remain to be filled
            // before step 1 is enabled.
            MigrationOption = "Card Load";
        }

        protected override string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        private string m_backupFolder = null;
        public string BackupFolder
        {
            get { return m_backupFolder; }
            set
            {
                Set(() => BackupFolder, ref m_backupFolder, value);
                // Re-evaluated here because the folder is one of the four values that step 1
                // requires.
                UpdateEnableStep1();
            }
        }

        public ICommand BrowseCommand { get; set; }
        public ICommand NewBackupCommand { get; private set; }

        protected override void AddMigrationSteps()
        {
            Steps.Add(Properties.Resources.BackupStep1Title);
            Steps.Add(Properties.Resources.BackupStep2Title);
            Steps.Add(Properties.Resources.BackupStep3Title);
        }

        protected override void UpdateEnableStep1()
        {
            // All four must be set: the option non-empty, both dates non-null and the folder
            // non-empty; an empty string counts as unset.
            EnableStep1 = !string.IsNullOrEmpty(m_migrationOption) && m_startDate != null && m_endDate != null && !string.IsNullOrEmpty(m_backupFolder);
        }

        private void OnBrowseCommand()
        {
            using (var dlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                dlg.ShowNewFolderButton = true;
                // Cancelling the folder dialog leaves BackupFolder and the step 1 state unchanged.
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    this.BackupFolder = dlg.SelectedPath;
            }
        }

        protected override void SetMigrationFolder()
        {
            this.m_migrationFolder = this.BackupFolder;
        }

        private void OnNewBackup()
        {
            OnCancelExport();
            NavigateToPage(NavigationType.Backup);
        }

    }

}
