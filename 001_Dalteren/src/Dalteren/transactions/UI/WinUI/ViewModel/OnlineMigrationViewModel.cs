/*
 * Sets the entity names used for opening-balance and open-transaction migration and runs the
 * export of the entities a user selected. OnStartExport prepares the folder, clears the cancel
 * flag, numbers and queues each selected row, then processes the queue one row at a time on a
 * Task.Factory task. Each row gets a processor built from its entity name and shared export
 * settings: dates, folder, auto event and trial balance flag. Its status text, IsProcessed and
 * timestamps report progress, and the cancel flag is read before each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Dalteren.transactions.UI.WinUI.MigrationProcessor;
using DalteRen.ExternalStore.Executor;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class OnlineMigrationViewModel : MigrationViewModel
    {
        protected override List<string> OpenBalanceEntities { get; set; }
        protected override List<string> OpenTransactionsListEntities { get; set; }
        protected override List<string> OpenTransactionsTxnEntities { get; set; }

        public ICommand OpenQBOConnectionCommand { get; private set; }
        public ICommand VerifyCommand { get; private set; }

        public OnlineMigrationViewModel()
        {
            // Seven entities, ending with journal entries, which also appear in the transaction
            // list below.
            OpenBalanceEntities = new List<string>()
            {
                ESValidConstants.OBJ_ACCOUNT,
                ESValidConstants.OBJ_XST_CUSTOMER,
                ESValidConstants.OBJ_XST_VENDOR,
                ESValidConstants.OBJ_XST_INVOICE,
                ESValidConstants.OBJ_XST_BILL,
                ESValidConstants.OBJ_XST_ITEM,
                ESValidConstants.OBJ_XST_JOURNALENTRY
            };

            // The balance set minus journal entries: six list-type entities.
            OpenTransactionsListEntities = new List<string>()
            {
                ESValidConstants.OBJ_ACCOUNT,
                ESValidConstants.OBJ_XST_CUSTOMER,
                ESValidConstants.OBJ_XST_VENDOR,
                ESValidConstants.OBJ_XST_INVOICE,
                ESValidConstants.OBJ_XST_BILL,
                ESValidConstants.OBJ_XST_ITEM
            };

            OpenTransactionsTxnEntities = new List<string>()
            {
                ESValidConstants.OBJ_XST_JOURNALENTRY,
                ESValidConstants.OBJ_XST_BILLPAYMENTCHEQUE,
                ESValidConstants.OBJ_XST_BILLPAYMENTCREDITCARD,
                ESValidConstants.OBJ_XST_DEPOSIT
            };
        }

        protected override void OnStartExport()
        {
            SetMigrationFolder();
            m_isExportCancelled = false;

            // Cleared first so a second export run does not keep rows from the previous selection.
            m_selectedMigrationEntities.Clear();
            // Numbers are consecutive over selected rows only; with rows two and four of five
            // ticked, they get 1 and 2.
            int rowRumber = 1;
            m_migrationEntities.ToList().ForEach( x => {
                if( x.IsSelected )
                {
                    x.RowNumber = rowRumber++;
                    x.Status = "Waiting Queue...";
                    m_selectedMigrationEntities.Add( x );
                }
            } );

            // Proceed with export
            Task.Factory.StartNew( delegate{
                // ToList iterates a copy and rows run in order; each passes its row number to
                // OnUpdateVerticalScroll before work starts.
                m_selectedMigrationEntities.ToList().ForEach( x =>
                {
                    OnUpdateVerticalScroll( x.RowNumber );

                    // IsProcessed is null while a row runs and true when it ends, whether it
                    // completed, failed or was cancelled.
                    x.IsProcessed   = null;
                    x.StartedAt     = DateTime.Now.ToString( "dd-MMM-yyyy hh:mm:ss" );
                    // The flag is checked per row, so a cancel lets the current row finish and
                    // marks every later row Cancelled.
                    if( !m_isExportCancelled )
                    {
                        x.Status = "Downloading...";

                        try
                        {
                            // An unset date throws here and fails only this row.
                            var exportDetails = new ExportDetails()
                            {
                                EntityDetail        = x,
                                StartDate           = m_startDate.Value,
                                EndDate             = m_endDate.Value,
                                MigrationFolder     = m_migrationFolder,
                                AutoEvent           = m_autoEvent,
                                IsTrialBalanceFromTheStart = m_isTrialBalanceFromTheStart,
                            };

                            var processor = OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor( ESConstants.ConvertToEntity( x.Name ) , exportDetails );
                            // An exception here marks this row as failed and the loop goes on
                            // with later rows.
                            processor.Process();

                            // RowCount is read only after Process returns without throwing.
                            x.Status = string.Format( "Completed, {0} Record(s) Downloaded Successfully", processor.RowCount );
                        }
                        catch( Exception ex )
                        {
                            x.Status = "Failed: " + ex.Message;
                        }
                    }
                    else
                    {
                        x.Status = "Cancelled";
                    }

                    x.IsProcessed   = true;
                    x.CompletedAt   = DateTime.Now.ToString( "dd-MMM-yyyy hh:mm:ss" );
                } );
            } );
        }
    }
}
