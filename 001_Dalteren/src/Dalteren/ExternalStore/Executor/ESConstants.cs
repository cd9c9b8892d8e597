/*
 * Turns export choices made as text into the filter objects used to query accounting data.
 * ConvertToEntity maps an underscore-separated entity name to an EntityType, and GetDateFrom maps
 * a named duration to a start date counted back from today. GetQBQueryFilter takes an EntityType,
 * a date range and a collection of FilterEntity items and builds a ListFilter, TxnFilter or
 * ReportFilter, depending on the group the type falls in. The three methods don't call each other.
 * The only state they share is the static paid-status lookup, which is read only when a "Paid
 * Status" filter is present.
 */
using ExportService.Filters;
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalteRen.ExternalStore.Executor;

namespace DalteRen.ExternalStore.Executor
{
    public static class ESConstants
    {
        /// <summary>
        /// These are static fields rather than const or readonly, so any caller can reassign them
        /// at run time, and every later reader sees the new value.
        /// </summary>
        public static string GROUP_EXPORT_TEMPLATE = "Export from Group";
        /// <summary>
        /// This matches one of the durations GetDateFrom recognises, so passing it there yields
        /// today minus 30 days.
        /// </summary>
        public static string DEFAULT_DATE_CONFIG = "Last 30 Days";

        /// <summary>
        /// Maps the first value of a "Paid Status" filter to the text stored in
        /// TxnFilter.PaidStatus. "Paid" becomes "Paid/Partially Paid" and the other two keys map to
        /// themselves. Keys are compared case-sensitively, and indexing with any other value throws
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, string> s_paidStatusDict = new Dictionary<string, string>
        {
            { "Not Paid", "Not Paid" },
            { "Paid", "Paid/Partially Paid" },
            { "Partially Paid", "Partially Paid" },
        };

        /// <summary>
        /// Matches the input exactly and case-sensitively against the listed names. Several names
        /// differ from their enum member, e.g. "Money_Receipt" gives ReceivePayment,
        /// "Warehouse_Locations" gives InventorySite and "Account_Transfers" gives Transfer.
        /// </summary>
        public static EntityType ConvertToEntity(string entity)
        {
            switch (entity)
            {
                case "Invoice":
                    return EntityType.Invoice;
                case "Bill":
                    return EntityType.Bill;
                case "Sales_Receipt":
                    return EntityType.SalesReceipt;
                case "Money_Receipt":
                    return EntityType.ReceivePayment;
                case "Deposit_Transactions":
                    return EntityType.Deposit;
                case "Journal_Entry":
                    return EntityType.JournalEntry;
                case "Checks":
                    return EntityType.Check;
                case "Charge_Receipts":
                    return EntityType.Charge;
                case "Bill_Payment":
                    return EntityType.BillPayment;
                case "Credit_Card_Charges":
                    return EntityType.CreditCardCharge;
                case "Credit_Card_Credit":
                    return EntityType.CreditCardCredit;
                case "Credit_Memo":
                    return EntityType.CreditMemo;
                case "Estimates":
                    return EntityType.Estimate;
                case "Purchase_Orders":
                // Both the plural and singular spellings are accepted for purchase orders.
                case "Purchase_Order":
                    return EntityType.PurchaseOrder;
                case "Sales_Orders":
                    return EntityType.SalesOrder;
                case "Vendor_Credit":
                    return EntityType.VendorCredit;
                case "Time_Tracking":
                    return EntityType.TimeTracking;
                case "Bank_Statements":
                    return EntityType.BankStatement;
                case "Credit_Card_Statements":
                    return EntityType.CreditCardStatement;
                case "Inventory_Adjustments":
                    return EntityType.InventoryAdjustment;
                case "Transfer_Inventory":
                    return EntityType.TransferInventory;
                case "Item_Receipt":
                    return EntityType.ItemReceipt;
                case "Account_Transfers":
                    return EntityType.Transfer;
                case "Vehicle_Mileages":
                    return EntityType.VehicleMileage;
                case "Customers":
                    return EntityType.Customer;
                case "Items":
                    return EntityType.Item;
                case "Classes":
                    return EntityType.Class;
                case "Accounts":
                    return EntityType.Account;
                case "Employees":
                    return EntityType.Employee;
                case "Vendors":
                    return EntityType.Vendor;
                case "Inventory_Assemblies":
                    return EntityType.ItemInventoryAssembly;
                case "Item_Discount":
                    return EntityType.ItemDiscount;
                case "Item_Group":
                    return EntityType.ItemGroup;
                case "Item_Fixed_Asset":
                    return EntityType.ItemFixedAsset;
                case "Item_Sales_Tax":
                    return EntityType.ItemSalesTax;
                case "Item_Sales_Tax_Group":
                    return EntityType.ItemSalesTaxGroup;
                case "Other_Names":
                    return EntityType.OtherName;
                case "Item_Payment":
                    return EntityType.ItemPayment;
                case "Price_Levels":
                    return EntityType.PriceLevel;
                case "Trial_Balance":
                    return EntityType.TrialBalance;
                case "Build_Assemblies":
                    return EntityType.BuildAssembly;
                case "Warehouse_Locations":
                    return EntityType.InventorySite;
                case "Item_Sites":
                    return EntityType.ItemSites;
                case "Receivables_Aging_Detail":
                    return EntityType.ARAgingDetail;
                case "Payables_Aging_Detail":
                    return EntityType.APAgingDetail;
                case "Custom_Transaction_Detail":
                    return EntityType.CustomTxnDetail;
                default:
                    // Any name not listed above, a null string or a different letter case reaches
                    // this branch and raises a plain Exception instead of returning a value.
                    throw new Exception("Wrong input as input we are passing is not null and they are all correctly spelled.");
            }
        }

        /// <summary>
        /// Sorts the entity type into one of four groups: list-style records, item sites,
        /// transactions and reports. Each group gets its own filter class. Types that appear in no
        /// case, such as BuildAssembly, which ConvertToEntity can return, leave the result null.
        /// isReportFromTheStart is read only for the report group. A null filterEntityCollection
        /// makes the first LINQ Where call throw ArgumentNullException in the list and transaction
        /// groups.
        /// </summary>
        public static QBQueryFilter GetQBQueryFilter(EntityType entity, DateTime selectedDateFrom, DateTime selectedDateTo, string selectedDateType,
            ObservableCollection<FilterEntity> filterEntityCollection, bool isReportFromTheStart = false)
        {
            // Stays null when the entity type matches none of the cases below.
            QBQueryFilter qbFilter = null;

            switch (entity)
            {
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
                    {
                        ListFilter listFilter;

                        listFilter = new ListFilter();
                        // List records are always filtered by modified date; selectedDateType is
                        // not consulted in this group.
                        listFilter.ModifiedDateRangeFilter = new DateRangeFilter(selectedDateFrom, selectedDateTo);

                        FilterEntity filterEntity;

                        // Only the first FilterEntity whose Entity is exactly "Status" is used,
                        // and only its first value. An empty FilterValues makes the [0] index
                        // throw.
                        filterEntity = filterEntityCollection.Where(x => (x.Entity == "Status")).FirstOrDefault();
                        if (filterEntity != null)
                        {
                            listFilter.ActiveStatus = filterEntity.FilterValues[0];
                        }

                        filterEntity = filterEntityCollection.Where(x => (x.Entity == "Class")).FirstOrDefault();
                        if (filterEntity != null)
                        {
                            listFilter.ClassFilter = new ClassFilter(filterEntity.FilterValues);
                        }

                        filterEntity = filterEntityCollection.Where(x => (x.Entity == "Amount")).FirstOrDefault();
                        if (filterEntity != null)
                        {
                            // Passes the string form of FilterType together with the first filter
                            // value, so Amount filters also need at least one value.
                            listFilter.AmountFilter = new AmountFilter(filterEntity.FilterType.ToString(), filterEntity.FilterValues[0]);
                        }

                        qbFilter = listFilter;
                    }
                    break;
                // Item sites get an empty ListFilter, ignoring both the date range and every
                // FilterEntity.
                case EntityType.ItemSites:
                    {
                        qbFilter = new ListFilter();
                    }
                    break;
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
                    {
                        TxnFilter txnFilter;

                        txnFilter = new TxnFilter();

                        // Only the exact text "Modified Date" selects the modified-date range. Any
                        // other value, including null, filters on transaction date instead, and
                        // only one of the two ranges is ever set.
                        if (selectedDateType == "Modified Date")
                        {
                            txnFilter.ModifiedDateRangeFilter = new DateRangeFilter(selectedDateFrom, selectedDateTo);
                        }
                        else
                        {
                            txnFilter.TxnDateRangeFilter = new DateRangeFilter(selectedDateFrom, selectedDateTo);
                        }

                        FilterEntity filterEntity;

                        filterEntity = filterEntityCollection.Where(x => (x.Entity == "Account")).FirstOrDefault();
                        if (filterEntity != null)
                        {
                            // Account names are the only filter in this group assigned without
                            // first building a new List.
                            txnFilter.AccountFilter = new AccountFilter { FullNames = filterEntity.FilterValues };
                        }
                        filterEntity = filterEntityCollection.Where(x => (x.Entity == "Entity")).FirstOrDefault();
                        if (filterEntity != null)
                        {
                            // A new list is built from the values so the Vendor and Customer
                            // AddRange calls below append to this copy and not to the
                            // FilterEntity's own collection.
                            txnFilter.EntityFilter = new EntityFilter { FullNames = new List<string>(filterEntity.FilterValues) };
                        }
                        // Vendor and Customer names merge into the same EntityFilter as Entity
                        // names. For example, Entity ["A"], Vendor ["B"] and Customer ["C"] give
                        // FullNames ["A", "B", "C"] in that order. Duplicates are kept.
                        filterEntity = filterEntityCollection.Where(x => (x.Entity == "Vendor")).FirstOrDefault();
                        if (filterEntity != null)
                        {
                            if (txnFilter.EntityFilter == null)
                            {
                                txnFilter.EntityFilter = new EntityFilter { FullNames = new List<string>(filterEntity.FilterValues) };
                            }
                            else
                            {
                                txnFilter.EntityFilter.FullNames.AddRange(filterEntity.FilterValues);
                            }
                        }
                        filterEntity = filterEntityCollection.Where(x => (x.Entity == "Customer")).FirstOrDefault();
                        if (filterEntity != null)
                        {
                            if (txnFilter.EntityFilter == null)
                            {
                                txnFilter.EntityFilter = new EntityFilter { FullNames = new List<string>(filterEntity.FilterValues) };
                            }
                            else
                            {
                                txnFilter.EntityFilter.FullNames.AddRange(filterEntity.FilterValues);
                            }
                        }
                        filterEntity = filterEntityCollection.Where(x => (x.Entity == "Paid Status")).FirstOrDefault();
                        if (filterEntity != null)
                        {
                            // The first paid-status value is translated through the lookup, so
                            // "Paid" stores "Paid/Partially Paid". An unknown value throws.
                            txnFilter.PaidStatus = s_paidStatusDict[filterEntity.FilterValues[0]];
                        }
                        filterEntity = filterEntityCollection.Where(x => (x.Entity == "Ref")).FirstOrDefault();
                        if (filterEntity != null)
                        {
                            // A Ref filter needs at least two values: index 0 is the lower
                            // reference and index 1 the upper. Fewer values make the indexing
                            // throw, and any extra values are ignored.
                            txnFilter.RefRangeFilter = new RefRangeFilter { From = filterEntity.FilterValues[0], To = filterEntity.FilterValues[1] };
                        }

                        qbFilter = txnFilter;
                    }
                    break;
                case EntityType.TrialBalance:
                case EntityType.APAgingDetail:
                case EntityType.ARAgingDetail:
                case EntityType.CustomTxnDetail:
                    {
                        // Report types use the date range as the report period and carry the
                        // from-the-start flag. The FilterEntity collection is not read for them.
                        qbFilter = new ReportFilter { ReportPeriod = new DateRangeFilter(selectedDateFrom, selectedDateTo), IsPeriodBetweenStartAndFromDate = isReportFromTheStart };
                    }
                    break;
            }

            return qbFilter;
        }

        /// <summary>
        /// Compares the duration exactly and case-sensitively. Unrecognised text, null, and "Today"
        /// itself all fall through to today's date with the time part at midnight. AddMonths and
        /// AddYears clamp to the last valid day: on 31 May "Last Quarter" gives the last day of
        /// February, and on 29 February "Last 1 Year" gives 28 February.
        /// </summary>
        public static DateTime GetDateFrom(string duration)
        {
            // Today is the default, so a caller always gets a date and never an exception from
            // this method.
            DateTime dateFrom = DateTime.Today;

            if (duration == "Yesterday")
            {
                dateFrom = DateTime.Today.AddDays(-1);
            }
            else if (duration == "Last 7 Days")
            {
                dateFrom = DateTime.Today.AddDays(-7);
            }
            else if (duration == "Last 30 Days")
            {
                // Fixed day counts ignore month length, so "Last 30 Days" on 15 March gives 14
                // February in a non-leap year.
                dateFrom = DateTime.Today.AddDays(-30);
            }
            else if (duration == "Last Quarter")
            {
                dateFrom = DateTime.Today.AddMonths(-3);
            }
            else if (duration == "Last 6 Months")
            {
                dateFrom = DateTime.Today.AddMonths(-6);
            }
            else if (duration == "Last 1 Year")
            {
                dateFrom = DateTime.Today.AddYears(-1);
            }

            return dateFrom;
        }
    }
}
