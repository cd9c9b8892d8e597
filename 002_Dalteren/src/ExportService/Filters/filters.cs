/*
 * Plain data classes that hold query criteria: EntityFilter names entities by list IDs or full
 * names, while ListFilter, ReportFilter and TxnFilter derive from QBQueryFilter and add criteria
 * for lists, reports and transactions. None of them contains logic. Callers set only the
 * properties they need, and unset reference properties stay null while bools stay false, so code
 * reading them has to allow for null.
 */
using System.Collections.Generic;

namespace ExportService.Filters
{
    public class EntityFilter 
    {
        public EntityFilter()
        {
        }

        /// <summary>
        /// Keeps the caller's list reference rather than a copy, so later changes to that list show
        /// through here; ListIds stays null.
        /// </summary>
        public EntityFilter( List<string> fullNames )
        {
            this.FullNames = fullNames;
        }

        public List<string> ListIds { get; set; }
        public List<string> FullNames { get; set; }
    }

    /// <summary>
    /// Adds list-specific criteria to the QBQueryFilter base, and its nested filters such as
    /// CurrencyFilter and AmountFilter stay null until assigned.
    /// </summary>
    public class ListFilter : QBQueryFilter
    {
        public ListFilter()
        {
        }

        public List<string> ListIds { get; set; }

        public List<string> FullNames { get; set; }

        public string ActiveStatus { get; set; }


        public DateRangeFilter ModifiedDateRangeFilter { get; set; }

        #region props for accounts

        public string AccountType { get; set; }

        #endregion

        #region props for multi-currency

        public CurrencyFilter CurrencyFilter { get; set; }
        
        #endregion

        #region props for classes

        public ClassFilter ClassFilter { get; set; }

        #endregion

        #region props for DataExt
        
        public AmountFilter AmountFilter { get; set; }

        #endregion

        public string IncludeRetElement { get; set; }

    }

    /// <summary>
    /// Both bounds are free strings and may be null, and nothing here checks that From sorts before
    /// To.
    /// </summary>
    public class RefRangeFilter
    {
        public string From{ get; set; }
        public string To { get; set; }
    }

    public class ReportFilter : QBQueryFilter
    {
        public ReportFilter() : base()
        {
        }

        public DateRangeFilter ReportPeriod { get; set; }

        public bool IsPeriodBetweenStartAndFromDate { get; set; }
    }

    public class TxnFilter : QBQueryFilter
    {
        public TxnFilter() : base()
        {
        }

        //for txn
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
