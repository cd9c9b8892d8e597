/*
 * Turns entity names into EntityType values and builds the date and field filters for querying
 * those entities. ConvertToEntity maps an exact entity string to its enum member. GetQBQueryFilter
 * picks a ListFilter, TxnFilter or ReportFilter by entity group. It fills that filter from the
 * date range, the date type and the FilterEntity entries that match each known Entity name.
 * GetDateFrom separately turns a duration label into a start date counted back from today's
 * midnight. The methods keep no state of their own; GetQBQueryFilter only reads the fixed
 * paid-status table.
 */
using ExportService.Filters;
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DalteRen.ExternalStore.Executor
{
    /// <summary>
    /// Constants for ES task executor
    /// </summary>
    public static class ESConstants
    {
        public static string GROUP_EXPORT_TEMPLATE = "Group Import Template.csv";

        public static string DEFAULT_DATE_CONFIG = "DateConfig";

        // Date types handed to GetQBQueryFilter: only "Last modified" and the export page's
        // "Modified Date" filter on modification date.
        public static string DATE_MODIFIED = "Last modified";
        /// <summary>
        /// Same text as DATE_MODIFIED, so passing either to GetQBQueryFilter selects the
        /// modified-date range.
        /// </summary>
        public static string QueryDateRangeModifiedDate = "Last modified";
        /// <summary>
        /// Not one of the two modified-date labels, so GetQBQueryFilter filters transactions by
        /// transaction date for this type.
        /// </summary>
        public static string ServiceDate = "Service date";
        /// <summary>
        /// This and m_exportUserMode hold the same text, and both make GetQBQueryFilter use the
        /// transaction-date range.
        /// </summary>
        public static string FinancialDateType = "Transaction date";
        public static string m_exportUserMode = "Transaction date";

        /// <summary>
        /// Matches the "PurchaseOrder" key in ConvertToEntity, so it converts to
        /// EntityType.PurchaseOrder.
        /// </summary>
        public static string QBEntityPurchaseOrder = "PurchaseOrder";
        /// <summary>
        /// A host flag read as true, after ToLower and Trim.
        /// </summary>
        public static string PRIVERIOValueTrue = "true";

        /// <summary>
        /// Convert string to entity type
        /// </summary>
        /// <param name="entity">String value</param>
        /// <returns>Entity type</returns>
        public static EntityType ConvertToEntity(string entity)
        {
            // Matching is exact and case-sensitive, so "invoice", " Invoice" or null falls to the
            // default and throws. Some members that GetQBQueryFilter handles, such as
            // ItemInventory, SalesRep, Vehicle and BillPaymentCheck, have no string here, so this
            // method never returns them.
            switch (entity)
            {
                case "Invoice":
                    return EntityType.Invoice;
                case "Bill":
                    return EntityType.Bill;
                case "SalesReceipt":
                    return EntityType.SalesReceipt;
                case "ReceivePayment":
                    return EntityType.ReceivePayment;
                case "Deposit":
                    return EntityType.Deposit;
                case "JournalEntry":
                    return EntityType.JournalEntry;
                case "Check":
                    return EntityType.Check;
                case "Customer":
                    return EntityType.Customer;
                case "Charge":
                    return EntityType.Charge;
                case "BillPayment":
                    return EntityType.BillPayment;
                case "CreditCardCharge":
                    return EntityType.CreditCardCharge;
                case "CreditCardCredit":
                    return EntityType.CreditCardCredit;
                case "CreditMemo":
                    return EntityType.CreditMemo;
                case "Estimate":
                    return EntityType.Estimate;
                case "PurchaseOrder":
                    return EntityType.PurchaseOrder;
                case "SalesOrder":
                    return EntityType.SalesOrder;
                case "VendorCredit":
                    return EntityType.VendorCredit;
                case "TimeTracking":
                    return EntityType.TimeTracking;
                case "BankStatement":
                    return EntityType.BankStatement;
                case "CreditCardStatement":
                    return EntityType.CreditCardStatement;
                case "Item":
                    return EntityType.Item;
                case "Class":
                    return EntityType.Class;
                case "Account":
                    return EntityType.Account;
                case "Employee":
                    return EntityType.Employee;
                case "Vendor":
                    return EntityType.Vendor;
                case "InventoryAdjustment":
                    return EntityType.InventoryAdjustment;
                case "TransferInventory":
                    return EntityType.TransferInventory;
                case "ItemReceipt":
                    return EntityType.ItemReceipt;
                case "Transfer":
                    return EntityType.Transfer;
                case "VehicleMileage":
                    return EntityType.VehicleMileage;
                case "ItemInventoryAssembly":
                    return EntityType.ItemInventoryAssembly;
                case "ItemDiscount":
                    return EntityType.ItemDiscount;
                case "ItemGroup":
                    return EntityType.ItemGroup;
                case "ItemFixedAsset":
                    return EntityType.ItemFixedAsset;
                case "ItemSalesTax":
                    return EntityType.ItemSalesTax;
                case "ItemSalesTaxGroup":
                    return EntityType.ItemSalesTaxGroup;
                case "OtherName":
                    return EntityType.OtherName;
                case "ItemPayment":
                    return EntityType.ItemPayment;
                case "PriceLevel":
                    return EntityType.PriceLevel;
                case "TrialBalance":
                    return EntityType.TrialBalance;
                case "BuildAssembly":
                    return EntityType.BuildAssembly;
                case "InventorySite":
                    return EntityType.InventorySite;
                case "ItemSites":
                    return EntityType.ItemSites;
                case "ARAgingDetail":
                    return EntityType.ARAgingDetail;
                case "APAgingDetail":
                    return EntityType.APAgingDetail;
                case "CustomTxnDetail":
                    return EntityType.CustomTxnDetail;
                default:
                    throw new Exception("Unknown entity passed while converting to entity enum!");
            }
        }

        /// <summary>
        /// Get QBQueryFilter 
        /// </summary>
        /// <param name="entity">Entity type</param>
        /// <param name="selectedDateFrom">Selected date from</param>
        /// <param name="selectedDateTo">Selected date to</param>
        /// <param name="selectedDateType">Selected date type</param>
        /// <param name="filterEntityCollection">Filter entity collection</param>
        /// <returns>QBQueryFilter</returns>
        public static QBQueryFilter GetQBQueryFilter(EntityType entity, DateTime selectedDateFrom, DateTime selectedDateTo,
            string selectedDateType, ObservableCollection<FilterEntity> filterEntityCollection,
            bool isReportFromTheStart = false)
        {
            // Stays null for any EntityType outside the three case groups below, so callers get
            // null rather than an exception for those.
            QBQueryFilter filter = null;

            // Entities fall into three groups. Lists get a ListFilter, transactions get a
            // TxnFilter and reports get a ReportFilter. Each group reads different inputs.
            switch (entity)
            {
                // List filter
                case EntityType.Customer:
                case EntityType.Item:
                case EntityType.Class:
                case EntityType.Account:
                case EntityType.Employee:
                case EntityType.Vendor:
                case EntityType.ItemInventoryAssembly:
                case EntityType.ItemDiscount:
                case EntityType.ItemFixedAsset:
                case EntityType.ItemSalesTax:
                case EntityType.ItemSalesTaxGroup:
                case EntityType.OtherName:
                case EntityType.ItemPayment:
                case EntityType.PriceLevel:
                case EntityType.ItemInventory:
                case EntityType.ItemNonInventory:
                case EntityType.ItemService:
                case EntityType.ItemOtherCharge:
                case EntityType.ItemGroup:
                case EntityType.SalesRep:
                case EntityType.InventorySite:
                case EntityType.Vehicle:
                    // List entities always filter on modification date, whatever selectedDateType
                    // says. The collection must not be null here, because FirstOrDefault throws
                    // ArgumentNullException on a null source. Each lookup takes the first entry
                    // with that Entity name and ignores any later duplicates.
                    var listFilter = new ListFilter();
                    listFilter.ModifiedDateRangeFilter = new DateRangeFilter(selectedDateFrom, selectedDateTo);
                    var filterEntity = filterEntityCollection.FirstOrDefault(x => x.Entity == "Active Status");
                    // Only the first "Active Status" entry is used, and it must carry at least one value:
                    // an empty FilterValues list throws ArgumentOutOfRangeException here.
                    if (filterEntity != null) listFilter.ActiveStatus = filterEntity.FilterValues[0];
                    filterEntity = filterEntityCollection.FirstOrDefault(x => x.Entity == "Class");
                    // Class passes its whole value list, unlike Active Status and Amount, which
                    // read only the first value.
                    if (filterEntity != null) listFilter.ClassFilter = new ClassFilter(filterEntity.FilterValues);
                    filterEntity = filterEntityCollection.FirstOrDefault(x => x.Entity == "Amount");
                    // The comparison comes from FilterType's enum text and the amount from the
                    // first value only, so an empty FilterValues list throws here.
                    if (filterEntity != null) listFilter.AmountFilter = new AmountFilter(filterEntity.FilterType.ToString(), filterEntity.FilterValues[0]);
                    filter = listFilter;
                    break;
                case EntityType.ItemSites:
                    // ItemSites gets a bare ListFilter with no date range, and it never reads the
                    // collection, so a null collection is accepted for this entity.
                    filter = new ListFilter();
                    break;
                // Transaction filter
                case EntityType.Invoice:
                case EntityType.SalesReceipt:
                case EntityType.ReceivePayment:
                case EntityType.Bill:
                case EntityType.Deposit:
                case EntityType.JournalEntry:
                case EntityType.Check:
                case EntityType.Charge:
                case EntityType.BillPayment:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                case EntityType.CreditMemo:
                case EntityType.Estimate:
                case EntityType.PurchaseOrder:
                case EntityType.SalesOrder:
                case EntityType.VendorCredit:
                case EntityType.TimeTracking:
                case EntityType.BankStatement:
                case EntityType.CreditCardStatement:
                case EntityType.InventoryAdjustment:
                case EntityType.TransferInventory:
                case EntityType.ItemReceipt:
                case EntityType.Transfer:
                case EntityType.VehicleMileage:
                case EntityType.BillPaymentCheck:
                case EntityType.BillPaymentCreditCard:
                    var txnFilter = new TxnFilter();
                    // Only the exact text "Last modified", or the export page's "Modified Date",
                    // filters on modification date. Every other date type, including null, filters
                    // on transaction date, and only one of the two ranges is ever set.
                    if (selectedDateType == "Last modified" || selectedDateType == "Modified Date")
                        txnFilter.ModifiedDateRangeFilter = new DateRangeFilter(selectedDateFrom, selectedDateTo);
                    else
                        txnFilter.TxnDateRangeFilter = new DateRangeFilter(selectedDateFrom, selectedDateTo);

                    // Account names go to AccountFilter unchanged.
                    filterEntity = filterEntityCollection.FirstOrDefault(x => x.Entity == "Account");
                    if (filterEntity != null) txnFilter.AccountFilter = new AccountFilter { FullNames = filterEntity.FilterValues };
                    filterEntity = filterEntityCollection.FirstOrDefault(x => x.Entity == "Customer");
                    // Customer, Employee and Vendor names merge into one EntityFilter in that
                    // order. For example, Customer ["A"] and Vendor ["B","C"] give FullNames
                    // ["A","B","C"]. The first match builds a new List copy, so the AddRange calls
                    // below add to that copy and not to the FilterEntity's own list.
                    if (filterEntity != null) txnFilter.EntityFilter = new EntityFilter { FullNames = new List<string>(filterEntity.FilterValues) };
                    filterEntity = filterEntityCollection.FirstOrDefault(x => x.Entity == "Employee");
                    // Employee only creates the EntityFilter when no Customer entry was found;
                    // otherwise it appends.
                    if (filterEntity != null)
                    {
                        if (txnFilter.EntityFilter == null) txnFilter.EntityFilter = new EntityFilter { FullNames = new List<string>(filterEntity.FilterValues) };
                        else txnFilter.EntityFilter.FullNames.AddRange(filterEntity.FilterValues);
                    }
                    filterEntity = filterEntityCollection.FirstOrDefault(x => x.Entity == "Vendor");
                    if (filterEntity != null)
                    {
                        if (txnFilter.EntityFilter == null) txnFilter.EntityFilter = new EntityFilter { FullNames = new List<string>(filterEntity.FilterValues) };
                        else txnFilter.EntityFilter.FullNames.AddRange(filterEntity.FilterValues);
                    }
                    filterEntity = filterEntityCollection.FirstOrDefault(x => x.Entity == "Status");
                    // The first value is looked up in s_paidStatusDict. For example, "Paid"
                    // becomes "PaidOnly". Any other text, or a differently cased key, throws
                    // KeyNotFoundException.
                    if (filterEntity != null)
                        txnFilter.PaidStatus = s_paidStatusDict[filterEntity.FilterValues[0]];
                    filterEntity = filterEntityCollection.FirstOrDefault(x => x.Entity == "Ref No");
                    // Ref No needs at least two values, read as From then To. With fewer values
                    // the index throws.
                    if (filterEntity != null)
                        txnFilter.RefRangeFilter = new RefRangeFilter { From = filterEntity.FilterValues[0], To = filterEntity.FilterValues[1] };
                    filter = txnFilter;

                    break;

                // Report entities ignore selectedDateType and the filter collection. They use the
                // dates as the report period, and isReportFromTheStart passes straight through.
                case EntityType.TrialBalance:
                case EntityType.APAgingDetail:
                case EntityType.ARAgingDetail:
                case EntityType.CustomTxnDetail:
                    filter = new ReportFilter
                    {
                        ReportPeriod = new DateRangeFilter(selectedDateFrom, selectedDateTo),
                        IsPeriodBetweenStartAndFromDate = isReportFromTheStart
                    };
                    break;
            }
            return filter;
        }

        /// <summary>
        /// Maps the Status filter's display value to the paid-status text that TxnFilter carries.
        /// Keys use the default case-sensitive comparer, so only these three exact spellings are
        /// accepted.
        /// </summary>
        private static Dictionary<string, string> s_paidStatusDict = new Dictionary<string, string>()
        {
            {"All", "All" },
            {"Paid", "PaidOnly" },
            {"Unpaid", "NotPaidOnly" }
        };

        /// <summary>
        /// Get DateFrom
        /// </summary>
        /// <param name="duration">Duration string</param>
        /// <returns>Date from</returns>
        public static DateTime GetDateFrom(string duration)
        {
            // Any duration not listed here, including null, leaves the start at today's midnight.
            // AddMonths and AddYears clamp to the month's last day. For example, "Three Months"
            // on 31 May gives 28 Feb (29 in a leap year), and "One Year" on 29 Feb gives 28 Feb.
            DateTime dtFrom = DateTime.Today;
            // Comparisons are exact and case-sensitive. "One Month" counts back a fixed 30 days,
            // unlike the month-based options. For example, on 31 March it gives 1 March, while
            // "Three Months" gives 31 December.
            if (duration == "Yesterday")
                dtFrom = DateTime.Today.AddDays(-1);
            else if (duration == "One Week")
                dtFrom = DateTime.Today.AddDays(-7);
            else if (duration == "One Month")
                dtFrom = DateTime.Today.AddDays(-30);
            else if (duration == "Three Months")
                dtFrom = DateTime.Today.AddMonths(-3);
            else if (duration == "Six Months")
                dtFrom = DateTime.Today.AddMonths(-6);
            else if (duration == "One Year")
                dtFrom = DateTime.Today.AddYears(-1);
            // The result is always a local midnight from DateTime.Today. For example, "Yesterday"
            // called at any hour today gives yesterday at 00:00. No end date is produced here.
            return dtFrom;
        }
    }
}
