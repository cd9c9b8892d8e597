using ExportService.PRIVERIO;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using SR = Dalteren.transactions.UI.WinUI.Properties.Resources;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Modal dialog listing an export schedule's run history, with files that can be opened.
    /// </summary>
    public class AuditViewModel : DialogViewModelBase
    {
        #region Fields

        static SystemLogger LOG = SystemLogger.getLogger(typeof(AuditViewModel));
        RadWindow dialog;
        ExportSchedule m_exportSchedule;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="exportSchedule">The export schedule whose logs are shown</param>
        public AuditViewModel(ExportSchedule exportSchedule)
        {
            dialog = new RadWindow();
            dialog.ResizeMode = ResizeMode.NoResize;
            m_exportSchedule = exportSchedule;

            OkCommand = new RelayCommand(OnOkCommand);

            OpenFileCommand = new RelayCommand<Log>(OnOpenFolderCommand);
        }

        /// <summary>
        /// Gets or sets the command relay for the button click.
        /// </summary>
        public ICommand OkCommand { get; set; }

        /// <summary>
        /// Gets or sets the command relay for the button click.
        /// </summary>
        public ICommand OpenFileCommand { get; set; }

        /// <summary>
        /// Gets the accumulated audit list of this.
        /// </summary>
        public List<Log> AuditList
        {
            get
            {
                // A copy is reversed so the newest log appears first without reordering the
                // schedule's own Logs.
                var logs = m_exportSchedule.Logs.ToList();
                logs.Reverse();
                return logs;
            }
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        public override void ShowDialog()
        {
            dialog.Header = SR.Audit;
            dialog.SizeToContent = true;
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            var content = new AuditControl();
            content.DataContext = this;
            dialog.Content = content;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Called on Ok command
        /// </summary>
        void OnOkCommand()
        {
            dialog.Close();
        }

        /// <summary>
        /// Opens the folder
        /// </summary>
        /// <param name="log"></param>
        void OnOpenFolderCommand(Log log)
        {
            try
            {
                // Opens the log's file path with its associated program.
                Process.Start(log.FilePath);
            }
            catch (Exception ex)
            {
                UIManager.ShowPopupAlert(SR.Error, ex.Message);
                LOG.Error(ex);
            }
        }
    }
}
