/*
 * Turns one query response into a list of PRIVERIOEntity objects for a given entity type.
 * GetEntity wraps the response in a one-element list and has QBQueryResponse.GetQBList extract the
 * QBEntity list for that type. It then passes that list and the export settings to one method of
 * TxnMapper, ListMapper or ReportMapper, chosen by the same entity type. The one type value drives
 * both the extraction and the choice of mapper, so the two steps must agree on what each type
 * means. Most types have their own mapping method, a few share one, and types missing from the
 * switch yield null.
 */
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ExportService.Mapper
{
    /// <summary>
    /// FactoryMapper
    /// </summary>
    public class FactoryMapper
    {
        /// <summary>
        /// GetEntity
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<PRIVERIOEntity> GetEntity(EntityType entityType, QueryResponse queryResponse, ExportSettings settings)
        {
            // GetQBList takes a list of responses, so the single response is wrapped in a
            // one-element list instead of being passed directly.
            List<QueryResponse> quickBooksResponses = new List<QueryResponse>();
            quickBooksResponses.Add(queryResponse);
            // Stays null unless a case below assigns it, which is how an unhandled entity type
            // reaches the caller as null.
            List<PRIVERIOEntity> entities = null;

            // Extraction runs once, before the switch, for every type. Each mapper therefore
            // receives whatever list GetQBList produced for this entityType.
            List<QBEntity> qbEntities = QBQueryResponse.GetQBList(entityType, quickBooksResponses);

            // Every case passes the same list and settings unchanged and returns the mapper's
            // result as it is, so a null from a mapper also comes back as null.
            switch (entityType)
            {
                case EntityType.Invoice:
                    entities = TxnMapper.GetInvoices(qbEntities, settings);
                    break;

                case EntityType.Bill:
                    entities = TxnMapper.GetBills(qbEntities, settings);
                    break;

                // Both bill payment kinds share GetBillPayments, so their entities come out
                // through the same mapping.
                case EntityType.BillPaymentCheck:
                case EntityType.BillPaymentCreditCard:
                    entities = TxnMapper.GetBillPayments(qbEntities, settings);
                    break;

                case EntityType.Check:
                    entities = TxnMapper.GetChecks(qbEntities, settings);
                    break;

                case EntityType.CreditCardCharge:
                    entities = TxnMapper.GetCreditCardCharges(qbEntities, settings);
                    break;

                case EntityType.CreditCardCredit:
                    entities = TxnMapper.GetCreditCardCredits(qbEntities, settings);
                    break;

                case EntityType.CreditMemo:
                    entities = TxnMapper.GetCreditMemos(qbEntities, settings);
                    break;

                case EntityType.Deposit:
                    entities = TxnMapper.GetDeposits(qbEntities, settings);
                    break;

                case EntityType.Estimate:
                    entities = TxnMapper.GetEstimates(qbEntities, settings);
                    break;

                case EntityType.InventoryAdjustment:
                    entities = TxnMapper.GetInventoryAdjustments(qbEntities, settings);
                    break;

                // TransferInventory goes to GetInventoryTransfers, separate from
                // EntityType.Transfer below, which uses GetTransfers.
                case EntityType.TransferInventory:
                    entities = TxnMapper.GetInventoryTransfers(qbEntities, settings);
                    break;

                case EntityType.ItemReceipt:
                    entities = TxnMapper.GetItemReceipts(qbEntities, settings);
                    break;

                case EntityType.JournalEntry:
                    entities = TxnMapper.GetJournalEntrys(qbEntities, settings);
                    break;

                case EntityType.PurchaseOrder:
                    entities = TxnMapper.GetPurchaseOrders(qbEntities, settings);
                    break;

                case EntityType.ReceivePayment:
                    entities = TxnMapper.GetReceivePayments(qbEntities, settings);
                    break;

                case EntityType.SalesOrder:
                    entities = TxnMapper.GetSalesOrders(qbEntities, settings);
                    break;

                case EntityType.SalesReceipt:
                    entities = TxnMapper.GetSalesReceipt(qbEntities, settings);
                    break;

                // EntityType.Charge maps through GetStatementCharges. The enum name and the method
                // name differ, so trace this case by the enum value.
                case EntityType.Charge:
                    entities = TxnMapper.GetStatementCharges(qbEntities, settings);
                    break;

                case EntityType.TimeTracking:
                    entities = TxnMapper.GetTimeTrackings(qbEntities, settings);
                    break;

                case EntityType.Transfer:
                    entities = TxnMapper.GetTransfers(qbEntities, settings);
                    break;

                case EntityType.VehicleMileage:
                    entities = TxnMapper.GetVehicleMileges(qbEntities, settings);
                    break;

                case EntityType.VendorCredit:
                    entities = TxnMapper.GetVendorCredits(qbEntities, settings);
                    break;

                case EntityType.BuildAssembly:
                    entities = TxnMapper.GetBuildAssemblies(qbEntities, settings);
                    break;

                // From here the types go to ListMapper instead of TxnMapper. Only the class of the
                // static method changes; the arguments stay the same.
                case EntityType.Account:
                    entities = ListMapper.GetAccounts(qbEntities, settings);
                    break;

                case EntityType.Customer:
                    entities = ListMapper.GetCustomers(qbEntities, settings);
                    break;

                case EntityType.Employee:
                    entities = ListMapper.GetEmployees(qbEntities, settings);
                    break;

                case EntityType.InventorySite:
                    entities = ListMapper.GetInventorySite(qbEntities, settings);
                    break;

                // ItemInventoryAssembly has its own method and is not part of the shared item
                // cases that follow.
                case EntityType.ItemInventoryAssembly:
                    entities = ListMapper.GetItemAssemblies(qbEntities, settings);
                    break;

                // Five item types fall through to one GetItems call, so any type added to this
                // group is mapped the same way. ItemGroup, ItemDiscount and the other item types
                // below keep their own methods.
                case EntityType.Item:
                case EntityType.ItemInventory:
                case EntityType.ItemNonInventory:
                case EntityType.ItemService:
                case EntityType.ItemOtherCharge:
                    entities = ListMapper.GetItems(qbEntities, settings);
                    break;

                case EntityType.ItemGroup:
                    entities = ListMapper.GetItemGroups(qbEntities, settings);
                    break;

                case EntityType.ItemDiscount:
                    entities = ListMapper.GetItemDiscounts(qbEntities, settings);
                    break;

                case EntityType.ItemFixedAsset:
                    entities = ListMapper.GetItemFixedAssets(qbEntities, settings);
                    break;

                case EntityType.ItemPayment:
                    entities = ListMapper.GetItemPayment(qbEntities, settings);
                    break;

                case EntityType.ItemSalesTax:
                    entities = ListMapper.GetItemSalesTax(qbEntities, settings);
                    break;

                case EntityType.ItemSalesTaxGroup:
                    entities = ListMapper.GetItemSalesTaxGroup(qbEntities, settings);
                    break;

                case EntityType.OtherName:
                    entities = ListMapper.GetOtherNames(qbEntities, settings);
                    break;

                case EntityType.PriceLevel:
                    entities = ListMapper.GetPriceLevels(qbEntities, settings);
                    break;

                case EntityType.Class:
                    entities = ListMapper.GetQBClasses(qbEntities, settings);
                    break;

                case EntityType.Vendor:
                    entities = ListMapper.GetVendors(qbEntities, settings);
                    break;

                case EntityType.Vehicle:
                    entities = ListMapper.GetVehicles(qbEntities, settings);
                    break;

                case EntityType.SalesRep:
                    entities = ListMapper.GetSalesReps(qbEntities, settings);
                    break;

                // ItemSites is named like an item type but has its own GetItemSites method, not
                // the shared GetItems.
                case EntityType.ItemSites:
                    entities = ListMapper.GetItemSites(qbEntities, settings);
                    break;

                // The last four types go to ReportMapper; the method for CustomTxnDetail has no
                // Get prefix.
                case EntityType.TrialBalance:
                    entities = ReportMapper.GetTrialBalances(qbEntities, settings);
                    break;

                case EntityType.ARAgingDetail:
                    entities = ReportMapper.GetARAgingDetails(qbEntities, settings);
                    break;

                case EntityType.APAgingDetail:
                    entities = ReportMapper.GetAPAgingDetails(qbEntities, settings);
                    break;

                case EntityType.CustomTxnDetail:
                    entities = ReportMapper.CustomTxnDetails(qbEntities, settings);
                    break;
            }

            // There is no default case, so any EntityType not listed in the switch returns null
            // here.
            return entities;
        }
    }
}
