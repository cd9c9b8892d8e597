/*
 * Picks the MigrationProcessor subclass for an entity type. Each call builds a new instance around
 * the given ExportDetails, so job id, row count and results belong to that instance. The
 * ExportDetails and its AutoEvent are shared with whoever passed them in. The returned processor
 * has already set its entity type in its constructor, and the caller then runs it through Process.
 */
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.MigrationProcessor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using static DalteRen.Common.Constants;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class MigrationProcessorFactory
    {
        /// <summary>
        /// Any EntityType value not listed in the switch falls to the default case and throws
        /// instead of returning null.
        /// </summary>
        public static MigrationProcessor GetMigrationProcessor(EntityType entityType,
            ExportDetails exportDetails)
        {
            // For the processors shown here, the subclass constructor sets m_entityType to the
            // same value as its case, and that value names the output file, so SalesOrder writes
            // SalesOrder.csv.
            switch (entityType)
            {
                case EntityType.Invoice:
                    return new InvoiceMigrationProcessor(exportDetails);
                case EntityType.Bill:
                    return new BillMigrationProcessor(exportDetails);
                // SalesReceipt exports the fetched entities unchanged, limited to
                // ExportDetails.StartDate and EndDate.
                case EntityType.SalesReceipt:
                    return new SalesReceiptMigrationProcessor(exportDetails);
                // ReceivePayment replaces a null list with an empty one and fills empty invoice
                // numbers on sales-receipt payments from the TxnID.
                case EntityType.ReceivePayment:
                    return new ReceivePaymentMigrationProcessor(exportDetails);
                case EntityType.Deposit:
                    return new DepositMigrationProcessor(exportDetails);
                case EntityType.JournalEntry:
                    return new JournalEntryMigrationProcessor(exportDetails);
                case EntityType.Check:
                    return new CheckMigrationProcessor(exportDetails);
                case EntityType.Charge:
                    return new ChargeMigrationProcessor(exportDetails);
                case EntityType.BillPayment:
                    return new BillPaymentMigrationProcessor(exportDetails);
                case EntityType.CreditCardCharge:
                    return new CreditCardChargeMigrationProcessor(exportDetails);
                case EntityType.CreditCardCredit:
                    return new CreditCardCreditMigrationProcessor(exportDetails);
                case EntityType.CreditMemo:
                    return new CreditMemoMigrationProcessor(exportDetails);
                case EntityType.Estimate:
                    return new EstimateMigrationProcessor(exportDetails);
                // PurchaseOrder drops fully received or manually closed orders, but only when the
                // selected entity detail is the open-purchase-order choice.
                case EntityType.PurchaseOrder:
                    return new PurchaseOrderMigrationProcessor(exportDetails);
                // SalesOrder uses the date range and passes entities through unchanged.
                case EntityType.SalesOrder:
                    return new SalesOrderMigrationProcessor(exportDetails);
                case EntityType.VendorCredit:
                    return new VendorCreditMigrationProcessor(exportDetails);
                case EntityType.TimeTracking:
                    return new TimeTrackingMigrationProcessor(exportDetails);
                case EntityType.BankStatement:
                    return new BankStatementMigrationProcessor(exportDetails);
                case EntityType.CreditCardStatement:
                    return new CreditCardStatementMigrationProcessor(exportDetails);
                case EntityType.InventoryAdjustment:
                    return new InventoryAdjustmentMigrationProcessor(exportDetails);
                case EntityType.TransferInventory:
                    return new TransferInventoryMigrationProcessor(exportDetails);
                case EntityType.ItemReceipt:
                    return new ItemReceiptMigrationProcessor(exportDetails);
                case EntityType.Transfer:
                    return new TransferMigrationProcessor(exportDetails);
                case EntityType.VehicleMileage:
                    return new VehicleMileageMigrationProcessor(exportDetails);
                case EntityType.Customer:
                    return new CustomerMigrationProcessor(exportDetails);
                case EntityType.Item:
                    return new ItemMigrationProcessor(exportDetails);
                case EntityType.Class:
                    return new ClassMigrationProcessor(exportDetails);
                case EntityType.Account:
                    return new AccountMigrationProcessor(exportDetails);
                case EntityType.Employee:
                    return new EmployeeMigrationProcessor(exportDetails);
                case EntityType.Vendor:
                    return new VendorMigrationProcessor(exportDetails);
                case EntityType.ItemInventoryAssembly:
                    return new ItemInventoryAssemblyMigrationProcessor(exportDetails);
                case EntityType.ItemDiscount:
                    return new ItemDiscountMigrationProcessor(exportDetails);
                case EntityType.ItemGroup:
                    return new ItemGroupMigrationProcessor(exportDetails);
                case EntityType.ItemFixedAsset:
                    return new ItemFixedAssetMigrationProcessor(exportDetails);
                case EntityType.ItemSalesTax:
                    return new ItemSalesTaxMigrationProcessor(exportDetails);
                case EntityType.ItemSalesTaxGroup:
                    return new ItemSalesTaxGroupMigrationProcessor(exportDetails);
                // OtherName and PriceLevel (below) query with DateTime.MinValue for both dates, so
                // they ignore the date range in ExportDetails.
                case EntityType.OtherName:
                    return new OtherNameMigrationProcessor(exportDetails);
                case EntityType.ItemPayment:
                    return new ItemPaymentMigrationProcessor(exportDetails);
                case EntityType.PriceLevel:
                    return new PriceLevelMigrationProcessor(exportDetails);
                case EntityType.TrialBalance:
                    return new TrialBalanceMigrationProcessor(exportDetails);
                case EntityType.BuildAssembly:
                    return new BuildAssemblyMigrationProcessor(exportDetails);
                case EntityType.InventorySite:
                    return new InventorySiteMigrationProcessor(exportDetails);
                // The thrown plain Exception carries ENTITY_NOT_FOUND formatted with the enum
                // value, so the caller sees which type had no processor.
                default:
                    throw new Exception(string.Format(AppContants.ENTITY_NOT_FOUND, entityType));
            }
        }
    }
}
