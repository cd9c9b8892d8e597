/*
 * Maps an entity type to the processor subclass that exports it, and each call builds a new
 * instance. Every processor gets the caller's ExportDetails object as is, so its event, dates,
 * folder and entity detail are shared with the caller. A type with no case here throws instead of
 * returning null.
 */
using PRIVERIO.Job;
using DalteRen.ExternalStore.Executor;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Data.SqlClient;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Only static members, so callers use GetMigrationProcessor without creating an instance.
    /// </summary>
    public class MigrationProcessorFactory
    {
        /// <summary>
        /// A new processor per call keeps the job id, entities and row count of one run apart from
        /// any other run.
        /// </summary>
        public static MigrationProcessor GetMigrationProcessor(EntityType entityType, ExportDetails exportDetails)
        {
            // Every case passes the same argument, and each subclass fixes the entity type it
            // exports in its own constructor.
            switch (entityType)
            {
                case EntityType.Invoice:
                    return new InvoiceMigrationProcessor( exportDetails );

                case EntityType.Bill:
                    return new BillMigrationProcessor( exportDetails );

                case EntityType.SalesReceipt:
                    return new SalesReceiptMigrationProcessor( exportDetails );

                // Before writing, this processor fills a missing invoice number on credit memo
                // lines from the last dash-separated part of the transaction id.
                case EntityType.ReceivePayment:
                    return new ReceivePaymentMigrationProcessor( exportDetails );

                case EntityType.Deposit:
                    return new DepositMigrationProcessor( exportDetails );

                case EntityType.JournalEntry:
                    return new JournalEntryMigrationProcessor( exportDetails );

                case EntityType.Check:
                    return new CheckMigrationProcessor( exportDetails );

                case EntityType.Charge:
                    return new ChargeMigrationProcessor( exportDetails );

                case EntityType.BillPayment:
                    return new BillPaymentMigrationProcessor( exportDetails );

                case EntityType.CreditCardCharge:
                    return new CreditCardChargeMigrationProcessor( exportDetails );

                case EntityType.CreditCardCredit:
                    return new CreditCardCreditMigrationProcessor( exportDetails );

                case EntityType.CreditMemo:
                    return new CreditMemoMigrationProcessor( exportDetails );

                // Each case gives back a processor whose Process blocks the calling thread until
                // the export job reports COMPLETED.
                case EntityType.Estimate:
                    return new EstimateMigrationProcessor( exportDetails );

                // This processor removes fully received or manually closed orders, but only when
                // the entity detail name equals PURCHASEREPORT.
                case EntityType.PurchaseOrder:
                    return new PurchaseOrderMigrationProcessor( exportDetails );

                // This processor exports within the ExportDetails start and end dates and turns a
                // null fetch into an empty list.
                case EntityType.SalesOrder:
                    return new SalesOrderMigrationProcessor( exportDetails );

                case EntityType.VendorCredit:
                    return new VendorCreditMigrationProcessor( exportDetails );

                case EntityType.TimeTracking:
                    return new TimeTrackingMigrationProcessor( exportDetails );

                case EntityType.BankStatement:
                    return new BankStatementMigrationProcessor( exportDetails );

                case EntityType.CreditCardStatement:
                    return new CreditCardStatementMigrationProcessor( exportDetails );

                case EntityType.InventoryAdjustment:
                    return new InventoryAdjustmentMigrationProcessor( exportDetails );

                case EntityType.TransferInventory:
                    return new TransferInventoryMigrationProcessor( exportDetails );

                case EntityType.ItemReceipt:
                    return new ItemReceiptMigrationProcessor( exportDetails );

                case EntityType.Transfer:
                    return new TransferMigrationProcessor( exportDetails );

                case EntityType.VehicleMileage:
                    return new VehicleMileageMigrationProcessor( exportDetails );

                case EntityType.Customer:
                    return new CustomerMigrationProcessor( exportDetails );

                case EntityType.Item:
                    return new ItemMigrationProcessor( exportDetails );

                case EntityType.Class:
                    return new ClassMigrationProcessor( exportDetails );

                case EntityType.Account:
                    return new AccountMigrationProcessor( exportDetails );

                case EntityType.Employee:
                    return new EmployeeMigrationProcessor( exportDetails );

                case EntityType.Vendor:
                    return new VendorMigrationProcessor( exportDetails );

                case EntityType.ItemInventoryAssembly:
                    return new ItemInventoryAssemblyMigrationProcessor( exportDetails );

                case EntityType.ItemDiscount:
                    return new ItemDiscountMigrationProcessor( exportDetails );

                case EntityType.ItemGroup:
                    return new ItemGroupMigrationProcessor( exportDetails );

                case EntityType.ItemFixedAsset:
                    return new ItemFixedAssetMigrationProcessor( exportDetails );

                case EntityType.ItemSalesTax:
                    return new ItemSalesTaxMigrationProcessor( exportDetails );

                case EntityType.ItemSalesTaxGroup:
                    return new ItemSalesTaxGroupMigrationProcessor( exportDetails );

                // This processor passes DateTime.MinValue for both dates instead of the
                // ExportDetails range.
                case EntityType.OtherName:
                    return new OtherNameMigrationProcessor( exportDetails );

                case EntityType.ItemPayment:
                    return new ItemPaymentMigrationProcessor( exportDetails );

                // Like OtherName, this processor ignores the ExportDetails dates and passes
                // DateTime.MinValue for both.
                case EntityType.PriceLevel:
                    return new PriceLevelMigrationProcessor( exportDetails );

                case EntityType.TrialBalance:
                    return new TrialBalanceMigrationProcessor( exportDetails );

                case EntityType.BuildAssembly:
                    return new BuildAssemblyMigrationProcessor( exportDetails );

                // Whatever the export returns, each processor writes Exported_<type>.csv into the
                // migration folder when rows remain.
                case EntityType.InventorySite:
                    return new InventorySiteMigrationProcessor( exportDetails );

                // Any other value stops here; for example, a type not listed above gives the
                // message "Migration not implemented for" followed by that value's name. Callers
                // receive a plain Exception.
                default:
                    throw new Exception( string.Format( "Migration not implemented for {0}", entityType ) );
            }
        }
    }
}
