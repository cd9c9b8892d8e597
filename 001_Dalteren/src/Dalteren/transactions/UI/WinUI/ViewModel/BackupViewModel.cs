/*
 * Drives a three-step backup wizard built on the shared migration view model, adding the choice of
 * a target folder. The folder is set by a folder-picker command or by direct assignment, and each
 * change re-checks whether the first step can be enabled. When the base class asks for the
 * migration folder, the chosen backup folder is copied into it. Starting a new backup cancels the
 * current export and returns to the backup page.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Properties;
using GalaSoft.MvvmLight.Messaging;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class BackupViewModel : OnlineMigrationViewModel
    {
        private String m_backupFolder;
        private string _Caption;
        
        public BackupViewModel():base()
        {
          _Caption = Resources.Export_Backup;
          BrowseCommand = new RelayCommand(new Action(OnBrowseCommand));
          NewBackupCommand = new RelayCommand(new Action(OnNewBackup));
          // Sets the migration option to the backup constant, which UpdateEnableStep1 requires to
          // be non-empty.
          MigrationOption=GlobalConstants.BACKUP;
        }

        protected override string Caption
        {
            get { return _Caption; }
            set { _Caption = value; }
        }

        public String BackupFolder
        {
            get { return this.m_backupFolder; }
            set
            {
                Set(() => BackupFolder, ref m_backupFolder, value);
                // Step 1 is re-checked after every assignment, so setting the folder to null or
                // empty disables the step again.
                UpdateEnableStep1();
            } 
        }

        public ICommand BrowseCommand { get; set; }


        public ICommand NewBackupCommand { get; private set; }

        protected override void AddMigrationSteps()
        {
            this.Steps.Add(Resources.BackupStep1Title);
            this.Steps.Add(Resources.BackupStep2Title);
            this.Steps.Add(Resources.BackupStep3Title);
        }

        protected override void UpdateEnableStep1()
        {
            // Step 1 is enabled only when the option, both dates and a non-empty backup folder are
            // all present; any one missing keeps it disabled.
            EnableStep1 = (
                    !String.IsNullOrEmpty(m_migrationOption)
                    && m_startDate != null
                    && m_endDate != null
                    && !string.IsNullOrEmpty(m_backupFolder)                    
                );
        }

        private void OnBrowseCommand()
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                folderBrowserDialog.ShowNewFolderButton = true;
                // Only an OK result updates the folder; cancelling the dialog leaves the previous
                // selection as it was.
                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    BackupFolder = folderBrowserDialog.SelectedPath;
                }
            }
        }

        protected override void SetMigrationFolder()
        {
            // Copies the user's folder into the base class field used as the migration target; a
            // null or empty folder is copied as is.
            this.m_migrationFolder = m_backupFolder;
        }

       

        private void OnNewBackup()
        {
            // Cancels the current export first, then navigates back to the backup page to start
            // over.
            OnCancelExport();
            NavigateToPage(NavigationType.Backup);
        }
    }
}
