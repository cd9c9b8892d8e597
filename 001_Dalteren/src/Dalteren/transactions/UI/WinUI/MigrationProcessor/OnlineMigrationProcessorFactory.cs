/*
 * Maps an entity type to the online migration processor that exports it.
 * GetOnlineMigrationProcessor creates a new processor on each call and passes the export details
 * to its constructor. It returns the processor as the abstract OnlineMigrationProcessor, so
 * callers run the type-specific overrides of AdjustEntities, GetQueryFilter and WriteIntoFile
 * through the base class. An entity type without a case throws instead of returning null.
 */
using PRIVERIO = Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.ViewModel;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineMigrationProcessorFactory
    {
        /// <summary>
        /// Holds no state, so each call returns a fresh processor and nothing is cached between
        /// calls.
        /// </summary>
        public static OnlineMigrationProcessor GetOnlineMigrationProcessor(PRIVERIO.EntityType entityType, ExportDetails exportDetails)
        {
            // There are 45 cases, and each one returns at once, so their order does not change the
            // result. An entity type needs both a case here and a processor subclass; otherwise
            // the default branch throws.
            switch (entityType)
            {
                case PRIVERIO.EntityType.Invoice:
                    // exportDetails is handed straight to the constructor; this method does not
                    // check it for null.
                    return new OnlineInvoiceMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.Bill:
                    return new OnlineBillMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.SalesReceipt:
                    return new OnlineSalesReceiptMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.ReceivePayment:
                    return new OnlineReceivePaymentMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.Deposit:
                    return new OnlineDepositMigrationProcessor(exportDetails);
                // This processor filters by the export's StartDate and EndDate. The item sales
                // tax, item sales tax group, other name and price level processors instead pass
                // DateTime.MinValue for both dates.
                case PRIVERIO.EntityType.JournalEntry:
                    return new OnlineJournalEntryMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.Check:
                    return new OnlineCheckMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.Charge:
                    return new OnlineChargeMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.BillPayment:
                    return new OnlineBillPaymentMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.CreditCardCharge:
                    return new OnlineCreditCardChargeMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.CreditCardCredit:
                    return new OnlineCreditCardCreditMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.CreditMemo:
                    return new OnlineCreditMemoMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.Estimate:
                    return new OnlineEstimateMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.PurchaseOrder:
                    return new OnlinePurchaseOrderMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.SalesOrder:
                    return new OnlineSalesOrderMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.VendorCredit:
                    return new OnlineVendorCreditMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.TimeTracking:
                    return new OnlineTimeTrackingMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.BankStatement:
                    return new OnlineBankStatementMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.CreditCardStatement:
                    return new OnlineCreditCardStatementMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.InventoryAdjustment:
                    return new OnlineInventoryAdjustmentMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.TransferInventory:
                    return new OnlineTransferInventoryMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.ItemReceipt:
                    return new OnlineItemReceiptMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.Transfer:
                    return new OnlineTransferMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.VehicleMileage:
                    return new OnlineVehicleMileageMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.Customer:
                    return new OnlineCustomerMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.Item:
                    return new OnlineItemMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.Class:
                    return new OnlineClassMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.Account:
                    return new OnlineAccountMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.Employee:
                    return new OnlineEmployeeMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.Vendor:
                    return new OnlineVendorMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.ItemInventoryAssembly:
                    return new OnlineItemInventoryAssemblyMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.ItemDiscount:
                    return new OnlineItemDiscountMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.ItemGroup:
                    return new OnlineItemGroupMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.ItemFixedAsset:
                    return new OnlineItemFixedAssetMigrationProcessor(exportDetails);
                // The sales tax and sales tax group processors set their own entity type in the
                // constructor, so the same value reaches the query filter, the mapping lookup and
                // the file names.
                case PRIVERIO.EntityType.ItemSalesTax:
                    return new OnlineItemSalesTaxMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.ItemSalesTaxGroup:
                    return new OnlineItemSalesTaxGroupMigrationProcessor(exportDetails);
                // The other name and price level processors keep their entities unchanged in
                // AdjustEntities and write them in batches from Split, the same path that the
                // sales tax processors use.
                case PRIVERIO.EntityType.OtherName:
                    return new OnlineOtherNameMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.ItemPayment:
                    return new OnlineItemPaymentMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.PriceLevel:
                    return new OnlinePriceLevelMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.TrialBalance:
                    return new OnlineTrialBalanceMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.BuildAssembly:
                    return new OnlineBuildAssemblyMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.InventorySite:
                    return new OnlineInventorySiteMigrationProcessor(exportDetails);
                // The enum values here are singular, ARAgingDetail and APAgingDetail, but the
                // class names use the plural Details, so a search for one spelling will not find
                // the other.
                case PRIVERIO.EntityType.ARAgingDetail:
                    return new OnlineARAgingDetailsMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.APAgingDetail:
                    return new OnlineAPAgingDetailsMigrationProcessor(exportDetails);
                case PRIVERIO.EntityType.CustomTxnDetail:
                    return new OnlineCustomTxnDetailsMigrationProcessor(exportDetails);
                default:
                    // Throws a plain System.Exception whose message contains the type name. Code
                    // that wants to handle an unsupported type has to catch Exception itself.
                    throw new System.Exception(string.Format("The Entity type '{0}' is not supported", entityType));
            }
        }
    }
}
