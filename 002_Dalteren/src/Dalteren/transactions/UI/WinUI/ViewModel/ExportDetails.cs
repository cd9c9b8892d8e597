/*
 * Carries one export request: the entity row, a date range, a target folder, a trial-balance flag
 * and a signalling event.
 */
using System.Threading;
using System;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ExportDetails
    {
        public EntityDetail EntityDetail { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string MigrationFolder { get; set; }
        public AutoResetEvent AutoEvent { get; set; }
        public bool IsTrialBalanceFromTheStart { get; set; }
    }
}
