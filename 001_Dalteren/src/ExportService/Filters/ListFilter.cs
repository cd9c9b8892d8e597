/*
 * Extends QBQueryFilter with list criteria: ID and name lists, status, type and return-element
 * strings, and nested date, currency, class and amount filters, all null until assigned.
 */
using System.Collections.Generic;

namespace ExportService.Filters
{
    public class ListFilter : QBQueryFilter
    {
        public List<string> ListIds { get; set; }
        public List<string> FullNames { get; set; }
        public string ActiveStatus { get; set; }
        /// <summary>
        /// An unset nested filter stays null rather than an empty range.
        /// </summary>
        public DateRangeFilter ModifiedDateRangeFilter { get; set; }
        public string AccountType { get; set; }
        public CurrencyFilter CurrencyFilter { get; set; }
        public ClassFilter ClassFilter { get; set; }
        public AmountFilter AmountFilter { get; set; }
        public string IncludeRetElement { get; set; }
    }
}
