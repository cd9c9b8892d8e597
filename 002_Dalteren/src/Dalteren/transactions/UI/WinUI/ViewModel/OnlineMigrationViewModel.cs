/*
 * Runs the online export for each migration entity the user selected. OnStartExport numbers the
 * selected rows, gathers them into m_selectedMigrationEntities and starts one background task that
 * exports them one after another through ExportEntity. ExportEntity builds an ExportDetails from
 * the shared date range, folder and options, and lets the processor factory pick a processor for
 * the entity. It then writes status and timestamps back onto the row. The m_isExportCancelled flag
 * is reset at the start and read before each row.
 */
namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Dalteren.transactions.UI.WinUI.MigrationProcessor;
    using System.Windows.Input;
    using Dalteren.transactions.UI.WinUI.Manager;
    using Dalteren.transactions.UI.WinUI.Properties;
    using Dalteren.transactions.UI.WinUI.Helpers;
    using Dalteren.Common;
    using GalaSoft.MvvmLight.Command;
    #region Online Migration ViewModel
    /// <summary>
    /// Online Migration View Model.
    /// </summary>
    public class OnlineMigrationViewModel : MigrationViewModel 
    {
        private List<string> m_openBalanceEntities;
        private List<string> m_openTransactionsListEntities;
        private List<string> m_openTransactionsTxnEntities;
        private ICommand m_openQBOConnectionCommand;
        private ICommand m_verifyCommand;

        public OnlineMigrationViewModel()
        {
            // These three lists hold seven, six and four names, and they back the overridden
            // entity-list properties below.
            m_openBalanceEntities = new List<string> { "", "", "", "", "", "", "" };
            m_openTransactionsListEntities = new List<string> { "", "", "", "", "", "" };
            m_openTransactionsTxnEntities = new List<string> { "", "", "", "" };
        }

        protected override List<string> OpenBalanceEntities
        {
            get { return m_openBalanceEntities; }
            set { m_openBalanceEntities = value; }
        }

        protected override List<string> OpenTransactionsListEntities
        {
            get { return m_openTransactionsListEntities; }
            set { m_openTransactionsListEntities = value; }
        }

        protected override List<string> OpenTransactionsTxnEntities
        {
            get { return m_openTransactionsTxnEntities; }
            set { m_openTransactionsTxnEntities = value; }
        }

        public ICommand OpenQBOConnectionCommand
        {
            get { return m_openQBOConnectionCommand; }
            private set { m_openQBOConnectionCommand = value; }
        }

        public ICommand VerifyCommand
        {
            get { return m_verifyCommand; }
            private set { m_verifyCommand = value; }
        }

        protected override void OnStartExport()
        {
            SetMigrationFolder();
            m_isExportCancelled = false;
            m_selectedMigrationEntities.Clear();
            // Row numbers start at 1 and count selected entities only. With entities A, B and C
            // and B unselected, A gets 1 and C gets 2.
            int rowNumber = 1;
            m_migrationEntities.ToList().ForEach(entity =>
            {
                if (entity.IsSelected)
                {
                    entity.RowNumber = rowNumber++;
                    entity.Status = "";
                    m_selectedMigrationEntities.Add(entity);
                }
            });
            // The task walks a snapshot of the selected list, so rows export strictly in row order
            // on one background thread, and OnStartExport returns at once.
            Task.Factory.StartNew(() => m_selectedMigrationEntities.ToList().ForEach(entity =>
            {
                try
                {
                    ExportEntity(entity);
                }
                catch (Exception ex)
                {
                    // This catches what ExportEntity throws outside its inner try, such as
                    // m_startDate or m_endDate holding no value, whose Value then throws. The row
                    // is still marked processed, and the loop moves on to the next one.
                    entity.Status = ex.Message;
                    entity.IsProcessed = true;
                    entity.CompletedAt = DateTime.Now.ToString("");
                }
            }));
        }

        private void ExportEntity(EntityDetail entity)
        {
            OnUpdateVerticalScroll(entity.RowNumber);
            // IsProcessed is null while the row runs and true once it ends, whether it succeeded,
            // failed or was skipped.
            entity.IsProcessed = null;
            entity.StartedAt = DateTime.Now.ToString("");
            // The flag is read per row, so a cancel set while a row is processing takes effect
            // from the next row. Skipped rows still get a status, IsProcessed and CompletedAt.
            if (!m_isExportCancelled)
            {
                entity.Status = "";
                var exportDetails = new ExportDetails
                {
                    EntityDetail = entity,
                    StartDate = m_startDate.Value,
                    EndDate = m_endDate.Value,
                    MigrationFolder = m_migrationFolder,
                    AutoEvent = m_autoEvent,
                    IsTrialBalanceFromTheStart = m_isTrialBalanceFromTheStart
                };
                try
                {
                    OnlineMigrationProcessor processor = OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor(
                        DalteRen.ExternalStore.Executor.ESConstants.ConvertToEntity(entity.Name), exportDetails);
                    processor.Process();
                    entity.Status = string.Format("", processor.RowCount);
                }
                catch (Exception ex)
                {
                    // A failing row shows the error, and the later rows still run.
                    entity.Status = ex.Message;
                }
            }
            else
            {
                entity.Status = "";
            }

            entity.IsProcessed = true;
            entity.CompletedAt = DateTime.Now.ToString("");
        }
    } 
    #endregion
}
