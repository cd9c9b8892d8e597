/*
 * Carries the settings for one entity export: the entity, its date range, target folder,
 * trial-balance and report-basis options, and an AutoResetEvent handle.
 */
using System;
using System.Threading;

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
        public string AccountingReportBasis { get; set; }
    }
}
