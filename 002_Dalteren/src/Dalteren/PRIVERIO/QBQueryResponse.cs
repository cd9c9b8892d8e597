/*
 * Works out which response class an entity type's reply deserializes into, then flattens a batch
 * of such replies into one list of QBEntity objects. GetResponseType turns an EntityType into the
 * class whose XmlRoot matches that reply, covering transactions, lists and three report kinds, and
 * it returns null for any other value. GetQBList takes the responses built for one entity type,
 * casts each one back to the class paired with that type and appends its entity lists in order.
 * Both methods hold parallel switches, so the class one names for a value must be the class the
 * other casts to, or the cast fails at run time.
 */
using System.Xml.Serialization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Has only static methods and no fields, so nothing is shared between calls and the two
    /// methods can be called in any order.
    /// </summary>
    public class QBQueryResponse
    {
        /// <summary>
        /// Only picks a Type for the entity: EntityType.Invoice gives InvoiceResponse, whose
        /// XmlRoot is InvoiceQueryRs. It neither reads XML nor creates an instance.
        /// </summary>
        public static Type GetResponseType(EntityType entityType)
        {
            // Stays null when no case matches, so an unmapped enum value comes back as null
            // instead of an exception, and callers must check for it before using the Type.
            Type responseType = null;

            // Each case assigns once and breaks. The only shared assignment is the one for the two
            // aging reports.
            switch (entityType)
            {
                #region Transactions
                case EntityType.Invoice:
                    responseType = typeof(InvoiceResponse);
                    break;

                case EntityType.Bill:
                    responseType = typeof(BillResponse);
                    break;

                // The two bill payment kinds get separate classes because their replies use
                // different root and child element names, even though both hold BillPayment items.
                case EntityType.BillPaymentCheck:
                    responseType = typeof(BillPaymentCheckResponse);
                    break;

                case EntityType.BillPaymentCreditCard:
                    responseType = typeof(BillPaymentCreditCardResponse);
                    break;

                case EntityType.Check:
                    responseType = typeof(CheckResponse);
                    break;

                case EntityType.CreditCardCharge:
                    responseType = typeof(CreditCardChargeResponse);
                    break;

                case EntityType.CreditCardCredit:
                    responseType = typeof(CreditCardCreditResponse);
                    break;

                case EntityType.CreditMemo:
                    responseType = typeof(CreditMemoResponse);
                    break;

                case EntityType.Deposit:
                    responseType = typeof(DepositResponse);
                    break;

                case EntityType.Estimate:
                    responseType = typeof(EstimateResponse);
                    break;

                case EntityType.InventoryAdjustment:
                    responseType = typeof(InventoryAdjustmentResponse);
                    break;

                // TransferInventory, Charge and VehicleMileage map to InventoryTransferResponse,
                // StatementChargeResponse and VehicleMilegeResponse, whose names don't repeat the
                // enum name, so a search by the enum name alone misses them.
                case EntityType.TransferInventory:
                    responseType = typeof(InventoryTransferResponse);
                    break;

                case EntityType.ItemReceipt:
                    responseType = typeof(ItemReceiptResponse);
                    break;

                case EntityType.JournalEntry:
                    responseType = typeof(JournalEntryResponse);
                    break;

                case EntityType.PurchaseOrder:
                    responseType = typeof(PurchaseOrderResponse);
                    break;

                case EntityType.ReceivePayment:
                    responseType = typeof(ReceivePaymentResponse);
                    break;

                case EntityType.SalesOrder:
                    responseType = typeof(SalesOrderResponse);
                    break;

                case EntityType.SalesReceipt:
                    responseType = typeof(SalesReceiptResponse);
                    break;

                case EntityType.Charge:
                    responseType = typeof(StatementChargeResponse);
                    break;

                case EntityType.TimeTracking:
                    responseType = typeof(TimeTrackingResponse);
                    break;

                case EntityType.Transfer:
                    responseType = typeof(TransferResponse);
                    break;

                case EntityType.VehicleMileage:
                    responseType = typeof(VehicleMilegeResponse);
                    break;

                case EntityType.VendorCredit:
                    responseType = typeof(VendorCreditResponse);
                    break;
                #endregion

                #region Lists & Forms
                case EntityType.BuildAssembly:
                    responseType = typeof(BuildAssemblyResponse);
                    break;

                case EntityType.Account:
                    responseType = typeof(AccountResponse);
                    break;

                // Customer alone maps to CustomerResponse. EntityType.Entity is the value whose
                // reply mixes customers and vendors.
                case EntityType.Customer:
                    responseType = typeof(CustomerResponse);
                    break;

                case EntityType.Employee:
                    responseType = typeof(EmployeeResponse);
                    break;

                case EntityType.InventorySite:
                    responseType = typeof(InventorySiteResponse);
                    break;

                // ItemInventoryAssembly maps to ItemAssemblyResponse, and GetQBList casts to that
                // same class for this value.
                case EntityType.ItemInventoryAssembly:
                    responseType = typeof(ItemAssemblyResponse);
                    break;

                case EntityType.Item:
                    responseType = typeof(ItemResponse);
                    break;

                case EntityType.ItemService:
                    responseType = typeof(ItemServiceResponse);
                    break;

                case EntityType.ItemNonInventory:
                    responseType = typeof(ItemNonInventoryResponse);
                    break;

                case EntityType.ItemInventory:
                    responseType = typeof(ItemInventoryResponse);
                    break;

                case EntityType.ItemOtherCharge:
                    responseType = typeof(ItemOtherChargeResponse);
                    break;

                case EntityType.ItemGroup:
                    responseType = typeof(ItemGroupResponse);
                    break;

                case EntityType.ItemDiscount:
                    responseType = typeof(ItemDiscountResponse);
                    break;

                case EntityType.ItemFixedAsset:
                    responseType = typeof(ItemFixedAssetResponse);
                    break;

                case EntityType.ItemPayment:
                    responseType = typeof(ItemPaymentResponse);
                    break;

                case EntityType.ItemSalesTax:
                    responseType = typeof(ItemSalesTaxResponse);
                    break;

                case EntityType.ItemSalesTaxGroup:
                    responseType = typeof(ItemSalesTaxGroupResponse);
                    break;

                case EntityType.OtherName:
                    responseType = typeof(OtherNameResponse);
                    break;

                case EntityType.PriceLevel:
                    responseType = typeof(PriceLevelResponse);
                    break;

                case EntityType.Class:
                    responseType = typeof(ClassResponse);
                    break;

                case EntityType.Vendor:
                    responseType = typeof(VendorResponse);
                    break;

                case EntityType.Vehicle:
                    responseType = typeof(VehicleResponse);
                    break;

                case EntityType.SalesRep:
                    responseType = typeof(SalesRepResponse);
                    break;

                case EntityType.ItemSites:
                    responseType = typeof(ItemSitesResponse);
                    break;

                // DataExtDef replies are read as CustomFieldsResponse, whose XmlRoot is
                // DataExtDefQueryRs and whose items come from DataExtDefRet elements.
                case EntityType.DataExtDef:
                    responseType = typeof(CustomFieldsResponse);
                    break;

                case EntityType.SalesTaxCode:
                    responseType = typeof(SalesTaxCodeResponse);
                    break;

                // EntityResponse carries both CustomerRet and VendorRet elements in one reply,
                // each filling its own list.
                case EntityType.Entity:
                    responseType = typeof(EntityResponse);
                    break;
                #endregion

                #region Reports
                // TrialBalance is read through the general summary report class, which GetQBList
                // also casts to.
                case EntityType.TrialBalance:
                    responseType = typeof(GeneralSummaryReportResponse);
                    break;

                // Both aging reports share AgingReportResponse, so either enum value yields the
                // same Type.
                case EntityType.APAgingDetail:
                case EntityType.ARAgingDetail:
                    responseType = typeof(AgingReportResponse);
                    break;

                case EntityType.CustomTxnDetail:
                    responseType = typeof(CustomDetailReportResponse);
                    break;
                    #endregion

            }

            // Returns the class chosen above or null. The switch has no default, so an unmapped
            // value throws nothing here.
            return responseType;
        }

        /// <summary>
        /// Joins the entity lists of several responses for one entity type, in list order and then
        /// item order. For example, two Invoice responses holding three and two invoices give five
        /// items, the first three from the first response. An empty response list gives an empty
        /// result. An entity type with no case also gives an empty list: the loop still runs, but
        /// each pass matches no case and adds nothing.
        /// </summary>
        public static List<QBEntity> GetQBList(EntityType entity, List<QueryResponse> queryResponses)
        {
            // A new list is made on each call, but AddRange copies references, so the items are
            // the same entity objects the responses hold.
            var entities = new List<QBEntity>();

            // Responses are read in the order given. A null element gets past the cast, since
            // casting null succeeds, and then fails with NullReferenceException when its list is
            // read.
            foreach (QueryResponse queryResponse in queryResponses)
            {
                // entity never changes inside the loop, so every response takes the same case, and
                // all of them must be instances of that case's class.
                switch (entity)
                {
                    #region Names

                    case EntityType.Account:
                        // The cast through object is checked at run time: if the response is any
                        // other class, InvalidCastException is thrown and no partial list is
                        // returned. The class here matches the one GetResponseType gives for
                        // Account, as each later case does for its own value.
                        var accountResponse = (AccountResponse)(object)queryResponse;
                        // AddRange throws ArgumentNullException if Entities is null, so each
                        // response needs a list, even an empty one.
                        entities.AddRange(accountResponse.Entities);
                        break;

                    case EntityType.Customer:
                        // Customer responses hold only customers. Mixed customer and vendor
                        // replies go through the Entity case further down.
                        var customerResponse = (CustomerResponse)(object)queryResponse;
                        entities.AddRange(customerResponse.Entities);
                        break;

                    case EntityType.Vendor:
                        var vendorResponse = (VendorResponse)(object)queryResponse;
                        entities.AddRange(vendorResponse.Entities);
                        break;

                    case EntityType.Employee:
                        var employeeResponse = (EmployeeResponse)(object)queryResponse;
                        entities.AddRange(employeeResponse.Entities);
                        break;

                    case EntityType.InventorySite:
                        var inventorySiteResponse = (InventorySiteResponse)(object)queryResponse;
                        entities.AddRange(inventorySiteResponse.Entities);
                        break;

                    case EntityType.Item:
                        var itemResponse = (ItemResponse)(object)queryResponse;
                        entities.AddRange(itemResponse.Entities);
                        break;

                    case EntityType.ItemInventory:
                        var itemInventoryResponse = (ItemInventoryResponse)(object)queryResponse;
                        entities.AddRange(itemInventoryResponse.Entities);
                        break;

                    case EntityType.ItemNonInventory:
                        var itemNonInventoryResponse = (ItemNonInventoryResponse)(object)queryResponse;
                        entities.AddRange(itemNonInventoryResponse.Entities);
                        break;

                    case EntityType.ItemService:
                        var itemServiceResponse = (ItemServiceResponse)(object)queryResponse;
                        entities.AddRange(itemServiceResponse.Entities);
                        break;

                    case EntityType.ItemOtherCharge:
                        var itemOtherChargeResponse = (ItemOtherChargeResponse)(object)queryResponse;
                        entities.AddRange(itemOtherChargeResponse.Entities);
                        break;

                    case EntityType.ItemGroup:
                        var itemGroupResponse = (ItemGroupResponse)(object)queryResponse;
                        entities.AddRange(itemGroupResponse.Entities);
                        break;

                    case EntityType.Class:
                        var classResponse = (ClassResponse)(object)queryResponse;
                        entities.AddRange(classResponse.Entities);
                        break;

                    case EntityType.DataExtDef:
                        // DataExtDef items come from CustomFieldsResponse, whose list holds
                        // CustomField objects read from DataExtDefRet elements.
                        var customFieldsResponse = (CustomFieldsResponse)(object)queryResponse;

                        entities.AddRange(customFieldsResponse.Entities);

                        break;
                    #endregion

                    #region Transaction

                    case EntityType.Invoice:
                        var invoiceResponse = (InvoiceResponse)(object)queryResponse;
                        entities.AddRange(invoiceResponse.Entities);
                        break;

                    case EntityType.Bill:
                        var billResponse = (BillResponse)(object)queryResponse;
                        entities.AddRange(billResponse.Entities);
                        break;

                    case EntityType.BillPaymentCheck:
                        // Check and credit card bill payments both add items from a
                        // List<BillPayment>, each read from its own response class.
                        var billPaymentCheckResponse = (BillPaymentCheckResponse)(object)queryResponse;
                        entities.AddRange(billPaymentCheckResponse.Entities);
                        break;

                    case EntityType.BillPaymentCreditCard:
                        var billPaymentCreditCardResponse = (BillPaymentCreditCardResponse)(object)queryResponse;
                        entities.AddRange(billPaymentCreditCardResponse.Entities);
                        break;

                    case EntityType.Check:
                        var checkResponse = (CheckResponse)(object)queryResponse;
                        entities.AddRange(checkResponse.Entities);
                        break;

                    case EntityType.CreditCardCharge:
                        var creditCardChargeResponse = (CreditCardChargeResponse)(object)queryResponse;
                        entities.AddRange(creditCardChargeResponse.Entities);
                        break;

                    case EntityType.CreditCardCredit:
                        var creditCardCreditResponse = (CreditCardCreditResponse)(object)queryResponse;
                        entities.AddRange(creditCardCreditResponse.Entities);
                        break;

                    case EntityType.CreditMemo:
                        var creditMemoResponse = (CreditMemoResponse)(object)queryResponse;
                        entities.AddRange(creditMemoResponse.Entities);
                        break;

                    case EntityType.Deposit:
                        var depositResponse = (DepositResponse)(object)queryResponse;
                        entities.AddRange(depositResponse.Entities);
                        break;

                    case EntityType.Estimate:
                        var estimateResponse = (EstimateResponse)(object)queryResponse;
                        entities.AddRange(estimateResponse.Entities);
                        break;

                    case EntityType.InventoryAdjustment:
                        var inventoryAdjustmentResponse = (InventoryAdjustmentResponse)(object)queryResponse;
                        entities.AddRange(inventoryAdjustmentResponse.Entities);
                        break;

                    case EntityType.TransferInventory:
                        // TransferInventory responses are cast to InventoryTransferResponse, the
                        // same pairing GetResponseType uses.
                        var submittedInvTransferModResponse = (InventoryTransferResponse)(object)queryResponse;
                        entities.AddRange(submittedInvTransferModResponse.Entities);
                        break;

                    case EntityType.ItemReceipt:
                        var itemReceiptResponse = (ItemReceiptResponse)(object)queryResponse;
                        entities.AddRange(itemReceiptResponse.Entities);
                        break;

                    case EntityType.JournalEntry:
                        var journalEntryResponse = (JournalEntryResponse)(object)queryResponse;
                        entities.AddRange(journalEntryResponse.Entities);
                        break;

                    case EntityType.PurchaseOrder:
                        var purchaseOrderResponse = (PurchaseOrderResponse)(object)queryResponse;
                        entities.AddRange(purchaseOrderResponse.Entities);
                        break;

                    case EntityType.ReceivePayment:
                        var receivePaymentResponse = (ReceivePaymentResponse)(object)queryResponse;
                        entities.AddRange(receivePaymentResponse.Entities);
                        break;

                    case EntityType.SalesOrder:
                        var salesOrderResponse = (SalesOrderResponse)(object)queryResponse;
                        entities.AddRange(salesOrderResponse.Entities);
                        break;

                    case EntityType.SalesReceipt:
                        var salesReceiptResponse = (SalesReceiptResponse)(object)queryResponse;
                        entities.AddRange(salesReceiptResponse.Entities);
                        break;

                    case EntityType.Charge:
                        // Charge responses are cast to StatementChargeResponse, matching
                        // GetResponseType.
                        var statementChargeResponse = (StatementChargeResponse)(object)queryResponse;
                        entities.AddRange(statementChargeResponse.Entities);
                        break;

                    case EntityType.TimeTracking:
                        var timeTrackingResponse = (TimeTrackingResponse)(object)queryResponse;
                        entities.AddRange(timeTrackingResponse.Entities);
                        break;

                    case EntityType.Transfer:
                        var transferResponse = (TransferResponse)(object)queryResponse;
                        entities.AddRange(transferResponse.Entities);
                        break;

                    case EntityType.VehicleMileage:
                        // VehicleMilegeResponse is the class name as declared for VehicleMileage,
                        // and both switches use it.
                        var vehicleMilegeResponse = (VehicleMilegeResponse)(object)queryResponse;
                        entities.AddRange(vehicleMilegeResponse.Entities);
                        break;

                    case EntityType.VendorCredit:
                        var vendorCreditResponse = (VendorCreditResponse)(object)queryResponse;
                        entities.AddRange(vendorCreditResponse.Entities);
                        break;
                    #endregion

                    #region Lists & Forms

                    case EntityType.BuildAssembly:
                        var buildAssemblyResponse = (BuildAssemblyResponse)(object)queryResponse;
                        entities.AddRange(buildAssemblyResponse.Entities);
                        break;

                    case EntityType.ItemInventoryAssembly:
                        // The class name here drops the word Inventory that the enum value has.
                        var itemAssemblyResponse = (ItemAssemblyResponse)(object)queryResponse;
                        entities.AddRange(itemAssemblyResponse.Entities);
                        break;
                    case EntityType.ItemDiscount:
                        var itemDiscountResponse = (ItemDiscountResponse)(object)queryResponse;

                        entities.AddRange(itemDiscountResponse.Entities);

                        break;
                    case EntityType.ItemFixedAsset:
                        var itemFixedAssetResponse = (ItemFixedAssetResponse)(object)queryResponse;

                        entities.AddRange(itemFixedAssetResponse.Entities);
                        break;

                    case EntityType.ItemPayment:
                        var itemPaymentResponse = (ItemPaymentResponse)(object)queryResponse;

                        entities.AddRange(itemPaymentResponse.Entities);

                        break;
                    case EntityType.ItemSalesTax:
                        var itemSalesTaxResponse = (ItemSalesTaxResponse)(object)queryResponse;

                        entities.AddRange(itemSalesTaxResponse.Entities);

                        break;
                    case EntityType.ItemSalesTaxGroup:
                        var itemSalesTaxGroupResponse = (ItemSalesTaxGroupResponse)(object)queryResponse;

                        entities.AddRange(itemSalesTaxGroupResponse.Entities);

                        break;
                    case EntityType.OtherName:
                        var otherNameResponse = (OtherNameResponse)(object)queryResponse;

                        entities.AddRange(otherNameResponse.Entities);

                        break;

                    case EntityType.PriceLevel:
                        var priceLevelResponse = (PriceLevelResponse)(object)queryResponse;

                        entities.AddRange(priceLevelResponse.Entities);

                        break;

                    case EntityType.Vehicle:
                        var vehicleResponse = (VehicleResponse)(object)queryResponse;

                        entities.AddRange(vehicleResponse.Entities);

                        break;

                    case EntityType.SalesRep:
                        var salesRepResponse = (SalesRepResponse)(object)queryResponse;

                        entities.AddRange(salesRepResponse.Entities);

                        break;

                    case EntityType.ItemSites:
                        var itemSitesResponse = (ItemSitesResponse)(object)queryResponse;

                        entities.AddRange(itemSitesResponse.Entities);

                        break;

                    case EntityType.SalesTaxCode:
                        var salesTaxCodeResponse = (SalesTaxCodeResponse)(object)queryResponse;

                        entities.AddRange(salesTaxCodeResponse.Entities);

                        break;

                    case EntityType.Entity:

                        // One EntityResponse holds two lists, so each response adds two runs of
                        // items.
                        var entityResponse = (EntityResponse)(object)queryResponse;

                        // Customers go in before vendors within each response. A response with two
                        // customers and one vendor, followed by one with a single customer, gives
                        // customer, customer, vendor, customer. Both lists must be non-null for
                        // AddRange, even when the reply had no elements of that name.
                        entities.AddRange(entityResponse.CustomerEntities);
                        entities.AddRange(entityResponse.VendorEntities);
                        break;

                    #endregion

                    #region Reports

                    case EntityType.TrialBalance:
                        // TrialBalance items come from GeneralSummaryReportResponse, the class
                        // GetResponseType names for it.
                        var gsReportResponse = (GeneralSummaryReportResponse)(object)queryResponse;
                        entities.AddRange(gsReportResponse.Entities);
                        break;

                    case EntityType.APAgingDetail:
                    case EntityType.ARAgingDetail:
                        // APAgingDetail and ARAgingDetail share one case and one class, so both
                        // add aging report items the same way.
                        var agingReportResponse = (AgingReportResponse)(object)queryResponse;
                        entities.AddRange(agingReportResponse.Entities);
                        break;

                    case EntityType.CustomTxnDetail:
                        // CustomTxnDetail responses are cast to CustomDetailReportResponse, as
                        // paired in GetResponseType.
                        var customDetailReportResponse = (CustomDetailReportResponse)(object)queryResponse;
                        entities.AddRange(customDetailReportResponse.Entities);
                        break;

                        #endregion
                }
            }
            // Returns the combined list, which may be empty. Its items are typed as QBEntity, so
            // reaching members of a concrete class such as Invoice needs a cast.
            return entities;
        }
    }
}
