/*
 * Extends QBQueryFilter with optional criteria for selecting transactions: ids, reference numbers
 * and range, two date ranges, entity, account, currency, status strings and a line-item switch,
 * none validated here.
 */
namespace ExportService.Filters
{
    #region Using Directives
    using System.Collections.Generic;
    #endregion

    public class TxnFilter : QBQueryFilter
    {
        /// <summary>
        /// Lists stay null unless assigned; nothing creates a default instance.
        /// </summary>
        public List<string> TxnIds { get; set; }

        public List<string> RefNumbers { get; set; }

        public DateRangeFilter ModifiedDateRangeFilter { get; set; }

        public DateRangeFilter TxnDateRangeFilter { get; set; }

        public EntityFilter EntityFilter { get; set; }

        public AccountFilter AccountFilter { get; set; }

        public CurrencyFilter CurrencyFilter { get; set; }

        public string PaidStatus { get; set; }

        public bool IncludeLineItems { get; set; }

        public RefRangeFilter RefRangeFilter { get; set; }

        public string PendingStatus { get; set; }
    }
}
