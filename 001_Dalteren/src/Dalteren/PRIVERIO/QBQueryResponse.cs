/*
 * Links the EntityType enum to the per-entity XML response classes in both directions.
 * GetResponseType names the class to deserialize a query response into. GetQBList takes responses
 * that were already deserialized for one entity type, casts each back to that same class, and
 * joins their record lists into one List<QBEntity>. The two switches cover the same EntityType
 * values and pick the same response class for each, so an entity type added to one must be added
 * to the other with a matching class. Neither method keeps any state between calls.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Holds only static helpers and has no fields, so an instance of it carries nothing.
    /// </summary>
    public class QBQueryResponse
    {
        /// <summary>
        /// Chooses the response class through a plain switch. Several class names do not repeat the
        /// enum name: TransferInventory gives InventoryTransferResponse, Charge gives
        /// StatementChargeResponse, DataExtDef gives CustomFieldsResponse, and TrialBalance gives
        /// GeneralSummaryReportResponse.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Type GetResponseType(EntityType entityType)
        {
            // Stays null unless a case below matches. There is no default branch, so an unlisted
            // EntityType value produces null instead of an exception.
            Type returnType = null;

            switch (entityType)
            {
                // The order of the cases has no effect on the result, because each value appears
                // in at most one case and every case ends in break.
                case EntityType.Invoice:
                    returnType = typeof(InvoiceResponse);
                    break;
                case EntityType.Bill:
                    returnType = typeof(BillResponse);
                    break;
                // BillPaymentCheck and BillPaymentCreditCard map to two different classes, but
                // both classes hold BillPayment records. The result of GetQBList therefore has the
                // same item class for either.
                case EntityType.BillPaymentCheck:
                    returnType = typeof(BillPaymentCheckResponse);
                    break;
                case EntityType.BillPaymentCreditCard:
                    returnType = typeof(BillPaymentCreditCardResponse);
                    break;
                case EntityType.Check:
                    returnType = typeof(CheckResponse);
                    break;
                case EntityType.CreditCardCharge:
                    returnType = typeof(CreditCardChargeResponse);
                    break;
                case EntityType.CreditCardCredit:
                    returnType = typeof(CreditCardCreditResponse);
                    break;
                case EntityType.CreditMemo:
                    returnType = typeof(CreditMemoResponse);
                    break;
                case EntityType.Deposit:
                    returnType = typeof(DepositResponse);
                    break;
                case EntityType.Estimate:
                    returnType = typeof(EstimateResponse);
                    break;
                case EntityType.InventoryAdjustment:
                    returnType = typeof(InventoryAdjustmentResponse);
                    break;
                // The word order is swapped here. TransferInventory maps to
                // InventoryTransferResponse, not to TransferResponse, which belongs to
                // EntityType.Transfer further down.
                case EntityType.TransferInventory:
                    returnType = typeof(InventoryTransferResponse);
                    break;
                case EntityType.ItemReceipt:
                    returnType = typeof(ItemReceiptResponse);
                    break;
                case EntityType.JournalEntry:
                    returnType = typeof(JournalEntryResponse);
                    break;
                case EntityType.PurchaseOrder:
                    returnType = typeof(PurchaseOrderResponse);
                    break;
                case EntityType.ReceivePayment:
                    returnType = typeof(ReceivePaymentResponse);
                    break;
                case EntityType.SalesOrder:
                    returnType = typeof(SalesOrderResponse);
                    break;
                case EntityType.SalesReceipt:
                    returnType = typeof(SalesReceiptResponse);
                    break;
                // Charge maps to StatementChargeResponse, and GetQBList casts to that same class
                // for Charge.
                case EntityType.Charge:
                    returnType = typeof(StatementChargeResponse);
                    break;
                case EntityType.TimeTracking:
                    returnType = typeof(TimeTrackingResponse);
                    break;
                case EntityType.Transfer:
                    returnType = typeof(TransferResponse);
                    break;
                // VehicleMileage maps to VehicleMilegeResponse. The cast in GetQBList names the
                // class with identical spelling, and the two must stay identical.
                case EntityType.VehicleMileage:
                    returnType = typeof(VehicleMilegeResponse);
                    break;
                case EntityType.VendorCredit:
                    returnType = typeof(VendorCreditResponse);
                    break;

                // BuildAssembly has its own BuildAssemblyResponse, separate from the
                // ItemAssemblyResponse used for ItemInventoryAssembly below.
                case EntityType.BuildAssembly:
                    returnType = typeof(BuildAssemblyResponse);
                    break;
                case EntityType.Account:
                    returnType = typeof(AccountResponse);
                    break;
                case EntityType.Customer:
                    returnType = typeof(CustomerResponse);
                    break;
                case EntityType.Employee:
                    returnType = typeof(EmployeeResponse);
                    break;
                case EntityType.InventorySite:
                    returnType = typeof(InventorySiteResponse);
                    break;
                // ItemInventoryAssembly maps to ItemAssemblyResponse, not to a class named after
                // the full enum value.
                case EntityType.ItemInventoryAssembly:
                    returnType = typeof(ItemAssemblyResponse);
                    break;
                // Item has its own response class. Each of the ItemService, ItemInventory and
                // other Item-prefixed values that follow also gets a separate class.
                case EntityType.Item:
                    returnType = typeof(ItemResponse);
                    break;
                case EntityType.ItemService:
                    returnType = typeof(ItemServiceResponse);
                    break;
                case EntityType.ItemNonInventory:
                    returnType = typeof(ItemNonInventoryResponse);
                    break;
                case EntityType.ItemInventory:
                    returnType = typeof(ItemInventoryResponse);
                    break;
                case EntityType.ItemOtherCharge:
                    returnType = typeof(ItemOtherChargeResponse);
                    break;
                case EntityType.ItemGroup:
                    returnType = typeof(ItemGroupResponse);
                    break;
                case EntityType.ItemDiscount:
                    returnType = typeof(ItemDiscountResponse);
                    break;
                case EntityType.ItemFixedAsset:
                    returnType = typeof(ItemFixedAssetResponse);
                    break;
                case EntityType.ItemPayment:
                    returnType = typeof(ItemPaymentResponse);
                    break;
                case EntityType.ItemSalesTax:
                    returnType = typeof(ItemSalesTaxResponse);
                    break;
                case EntityType.ItemSalesTaxGroup:
                    returnType = typeof(ItemSalesTaxGroupResponse);
                    break;
                case EntityType.OtherName:
                    returnType = typeof(OtherNameResponse);
                    break;
                case EntityType.PriceLevel:
                    returnType = typeof(PriceLevelResponse);
                    break;
                case EntityType.Class:
                    returnType = typeof(ClassResponse);
                    break;
                case EntityType.Vendor:
                    returnType = typeof(VendorResponse);
                    break;
                case EntityType.Vehicle:
                    returnType = typeof(VehicleResponse);
                    break;
                case EntityType.SalesRep:
                    returnType = typeof(SalesRepResponse);
                    break;
                case EntityType.ItemSites:
                    returnType = typeof(ItemSitesResponse);
                    break;
                // DataExtDef maps to CustomFieldsResponse, which reads a DataExtDefQueryRs root
                // whose DataExtDefRet children become CustomField items.
                case EntityType.DataExtDef:
                    returnType = typeof(CustomFieldsResponse);
                    break;
                case EntityType.SalesTaxCode:
                    returnType = typeof(SalesTaxCodeResponse);
                    break;
                // Entity maps to EntityResponse, whose records arrive in two lists, customers and
                // vendors, rather than in a single Entities list. GetQBList handles this with its
                // own two-list case.
                case EntityType.Entity:
                    returnType = typeof(EntityResponse);
                    break;
                // TrialBalance maps to GeneralSummaryReportResponse, and GetQBList reads that
                // class's Entities for the same value.
                case EntityType.TrialBalance:
                    returnType = typeof(GeneralSummaryReportResponse);
                    break;
                // APAgingDetail falls through into ARAgingDetail, so both get AgingReportResponse.
                // The returned type alone cannot tell which of the two was requested.
                case EntityType.APAgingDetail:
                case EntityType.ARAgingDetail:
                    returnType = typeof(AgingReportResponse);
                    break;
                // CustomTxnDetail maps to CustomDetailReportResponse.
                case EntityType.CustomTxnDetail:
                    returnType = typeof(CustomDetailReportResponse);
                    break;
            }

            // Null here means the entity type had no case, so callers must check for null before
            // using the result as a type.
            return returnType;
        }

        /// <summary>
        /// Joins the record lists of all responses in order. For example, with entity Invoice and
        /// two InvoiceResponse objects holding 3 and 2 invoices, the result has 5 items: the first
        /// response's 3 followed by the second's 2. Within each response the records keep their
        /// list order, because AddRange appends in sequence.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<QBEntity> GetQBList(EntityType entity, List<QueryResponse> queryResponses)
        {
            // Starts empty, so an empty queryResponses list returns an empty list rather than
            // null. An entity value with no case below also returns an empty list.
            List<QBEntity > entities = new List<QBEntity>();

            // queryResponses itself must be non-null, or the foreach throws
            // NullReferenceException. Each element must be non-null too: casting null to a class
            // succeeds, and the Entities access that follows then throws.
            foreach (var appResponse in queryResponses)
            {
                // entity does not change inside the loop, so every response takes the same case.
                // Every element must therefore be of the one class that the case casts to, which
                // is the class GetResponseType returns for the same value.
                switch (entity)
                {

                    // A plain cast throws InvalidCastException when a response is not of this
                    // class. One mismatched element ends the whole call, and no partial list is
                    // returned.
                    case EntityType.Account:
                        AccountResponse accountResponse = (AccountResponse)appResponse;
                        // AddRange throws ArgumentNullException when the Entities of a response is
                        // null, so each response must carry a list, even if it is an empty one.
                        entities.AddRange(accountResponse.Entities);
                        break;
                    case EntityType.Customer:
                        CustomerResponse custResponse = (CustomerResponse)appResponse;
                        entities.AddRange(custResponse.Entities);
                        break;
                    case EntityType.Vendor:
                        VendorResponse vendResponse = (VendorResponse)appResponse;
                        entities.AddRange(vendResponse.Entities);
                        break;
                    case EntityType.Employee:
                        EmployeeResponse Response = (EmployeeResponse)appResponse;
                        entities.AddRange(Response.Entities);
                        break;
                    case EntityType.InventorySite:
                        InventorySiteResponse siteResponse = (InventorySiteResponse)appResponse;
                        entities.AddRange(siteResponse.Entities);
                        break;
                    case EntityType.Item:
                        ItemResponse itemResponse = (ItemResponse)appResponse;
                        entities.AddRange(itemResponse.Entities);
                        break;
                    case EntityType.ItemInventory:
                        ItemInventoryResponse invResponse = (ItemInventoryResponse)appResponse;
                        entities.AddRange(invResponse.Entities);
                        break;
                    case EntityType.ItemNonInventory:
                        ItemNonInventoryResponse nonInvResponse = (ItemNonInventoryResponse)appResponse;
                        entities.AddRange(nonInvResponse.Entities);
                        break;
                    case EntityType.ItemService:
                        ItemServiceResponse serviceResponse = (ItemServiceResponse)appResponse;
                        entities.AddRange(serviceResponse.Entities);
                        break;
                    case EntityType.ItemOtherCharge:
                        ItemOtherChargeResponse otherChargeResponse = (ItemOtherChargeResponse)appResponse;
                        entities.AddRange(otherChargeResponse.Entities);
                        break;
                    case EntityType.ItemGroup:
                        ItemGroupResponse grpResponse = (ItemGroupResponse)appResponse;
                        entities.AddRange(grpResponse.Entities);
                        break;
                    case EntityType.Class:
                        ClassResponse classResponse = (ClassResponse)appResponse;
                        entities.AddRange(classResponse.Entities);
                        break;
                    // CustomFieldsResponse holds CustomField records, so CustomField must convert
                    // to QBEntity for this AddRange to compile.
                    case EntityType.DataExtDef:
                        CustomFieldsResponse customFields = (CustomFieldsResponse)appResponse;
                        entities.AddRange(customFields.Entities);
                        break;
                    case EntityType.Invoice:
                        InvoiceResponse invoiceRes = (InvoiceResponse)appResponse;

                        // A List<Invoice> can be added to a List<QBEntity> through IEnumerable<T>
                        // covariance. This needs Invoice to be a reference type that converts to
                        // QBEntity, and the same holds for the record class of every other case.
                        entities.AddRange(invoiceRes.Entities);
                        break;
                    case EntityType.Bill:
                        BillResponse billRes = (BillResponse)appResponse;
                        entities.AddRange(billRes.Entities);
                        break;
                    // Bill payments made by check and by credit card both add BillPayment records,
                    // so items from these two cases cannot be told apart by class alone.
                    case EntityType.BillPaymentCheck:
                        BillPaymentCheckResponse billPayChkResp = (BillPaymentCheckResponse)appResponse;
                        entities.AddRange(billPayChkResp.Entities);
                        break;
                    case EntityType.BillPaymentCreditCard:
                        BillPaymentCreditCardResponse billPayCardResp = (BillPaymentCreditCardResponse)appResponse;
                        entities.AddRange(billPayCardResp.Entities);
                        break;
                    case EntityType.Check:
                        CheckResponse checkResponse = (CheckResponse)appResponse;
                        entities.AddRange(checkResponse.Entities);
                        break;
                    case EntityType.CreditCardCharge:
                        CreditCardChargeResponse cardChargeResp = (CreditCardChargeResponse)appResponse;
                        entities.AddRange(cardChargeResp.Entities);
                        break;
                    case EntityType.CreditCardCredit:
                        CreditCardCreditResponse cardCreditResp = (CreditCardCreditResponse)appResponse;
                        entities.AddRange(cardCreditResp.Entities);
                        break;
                    case EntityType.CreditMemo:
                        CreditMemoResponse creditResp = (CreditMemoResponse)appResponse;
                        entities.AddRange(creditResp.Entities);
                        break;
                    case EntityType.Deposit:
                        DepositResponse depResp = (DepositResponse)appResponse;
                        entities.AddRange(depResp.Entities);
                        break;
                    case EntityType.Estimate:
                        EstimateResponse estResp = (EstimateResponse)appResponse;
                        entities.AddRange(estResp.Entities);
                        break;
                    case EntityType.InventoryAdjustment:
                        InventoryAdjustmentResponse invAdjResp = (InventoryAdjustmentResponse)appResponse;
                        entities.AddRange(invAdjResp.Entities);
                        break;
                    // TransferInventory casts to InventoryTransferResponse, matching
                    // GetResponseType. Transfer has its own case below.
                    case EntityType.TransferInventory:
                        InventoryTransferResponse invTransResp = (InventoryTransferResponse)appResponse;
                        entities.AddRange(invTransResp.Entities);
                        break;
                    case EntityType.ItemReceipt:
                        ItemReceiptResponse itemReceiptResp = (ItemReceiptResponse)appResponse;
                        entities.AddRange(itemReceiptResp.Entities);
                        break;
                    case EntityType.JournalEntry:
                        JournalEntryResponse jouResp = (JournalEntryResponse)appResponse;
                        entities.AddRange(jouResp.Entities);
                        break;
                    case EntityType.PurchaseOrder:
                        PurchaseOrderResponse poResp = (PurchaseOrderResponse)appResponse;
                        entities.AddRange(poResp.Entities);
                        break;
                    case EntityType.ReceivePayment:
                        ReceivePaymentResponse payResp = (ReceivePaymentResponse)appResponse;
                        entities.AddRange(payResp.Entities);
                        break;
                    case EntityType.SalesOrder:
                        SalesOrderResponse soResp = (SalesOrderResponse)appResponse;
                        entities.AddRange(soResp.Entities);
                        break;
                    case EntityType.SalesReceipt:
                        SalesReceiptResponse srResp = (SalesReceiptResponse)appResponse;
                        entities.AddRange(srResp.Entities);
                        break;
                    // Charge casts to StatementChargeResponse, matching GetResponseType.
                    case EntityType.Charge:
                        StatementChargeResponse chargeResp = (StatementChargeResponse)appResponse;
                        entities.AddRange(chargeResp.Entities);
                        break;
                    case EntityType.TimeTracking:
                        TimeTrackingResponse timeResp = (TimeTrackingResponse)appResponse;
                        entities.AddRange(timeResp.Entities);
                        break;
                    case EntityType.Transfer:
                        TransferResponse tranResp = (TransferResponse)appResponse;
                        entities.AddRange(tranResp.Entities);
                        break;
                    // VehicleMileage casts to VehicleMilegeResponse, matching GetResponseType.
                    case EntityType.VehicleMileage:
                        VehicleMilegeResponse milResp = (VehicleMilegeResponse)appResponse;
                        entities.AddRange(milResp.Entities);
                        break;
                    case EntityType.VendorCredit:
                        VendorCreditResponse venCreResp = (VendorCreditResponse)appResponse;
                        entities.AddRange(venCreResp.Entities);
                        break;
                    case EntityType.BuildAssembly:
                        BuildAssemblyResponse buildResp = (BuildAssemblyResponse)appResponse;
                        entities.AddRange(buildResp.Entities);
                        break;
                    // ItemInventoryAssembly casts to ItemAssemblyResponse, matching
                    // GetResponseType.
                    case EntityType.ItemInventoryAssembly:
                        ItemAssemblyResponse itemassResp = (ItemAssemblyResponse)appResponse;
                        entities.AddRange(itemassResp.Entities);
                        break;
                    case EntityType.ItemDiscount:
                        ItemDiscountResponse discountResp = (ItemDiscountResponse)appResponse;
                        entities.AddRange(discountResp.Entities);
                        break;
                    case EntityType.ItemFixedAsset:
                        ItemFixedAssetResponse assetResp = (ItemFixedAssetResponse)appResponse;
                        entities.AddRange(assetResp.Entities);
                        break;
                    case EntityType.ItemPayment:
                        ItemPaymentResponse paymentResp = (ItemPaymentResponse)appResponse;
                        entities.AddRange(paymentResp.Entities);
                        break;
                    case EntityType.ItemSalesTax:
                        ItemSalesTaxResponse salesTaxResp = (ItemSalesTaxResponse)appResponse;
                        entities.AddRange(salesTaxResp.Entities);
                        break;
                    case EntityType.ItemSalesTaxGroup:
                        ItemSalesTaxGroupResponse salesTaxgrpResp = (ItemSalesTaxGroupResponse)appResponse;
                        entities.AddRange(salesTaxgrpResp.Entities);
                        break;
                    case EntityType.OtherName:
                        OtherNameResponse othNameResp = (OtherNameResponse)appResponse;
                        entities.AddRange(othNameResp.Entities);
                        break;
                    case EntityType.PriceLevel:
                        PriceLevelResponse priceResp = (PriceLevelResponse)appResponse;
                        entities.AddRange(priceResp.Entities);
                        break;
                    case EntityType.Vehicle:
                        VehicleResponse vehicleResp = (VehicleResponse)appResponse;
                        entities.AddRange(vehicleResp.Entities);
                        break;
                    case EntityType.SalesRep:
                        SalesRepResponse salesResp = (SalesRepResponse)appResponse;
                        entities.AddRange(salesResp.Entities);
                        break;
                    case EntityType.ItemSites:
                        ItemSitesResponse itemSiteResp = (ItemSitesResponse)appResponse;
                        entities.AddRange(itemSiteResp.Entities);
                        break;
                    case EntityType.SalesTaxCode:
                        SalesTaxCodeResponse salesTaxCodeResp = (SalesTaxCodeResponse)appResponse;
                        entities.AddRange(salesTaxCodeResp.Entities);
                        break;
                    // Entity is the only case that adds from two lists. For each response, all its
                    // customers are appended and then all its vendors. With two responses the
                    // result runs: customers of the first, vendors of the first, customers of the
                    // second, vendors of the second.
                    case EntityType.Entity:
                        EntityResponse entResp = (EntityResponse)appResponse;
                        entities.AddRange(entResp.CustomerEntities);
                        // Customer and Vendor records end up together in the one QBEntity list, so
                        // code that reads it must tell them apart by their runtime type.
                        // VendorEntities must also be non-null for AddRange.
                        entities.AddRange(entResp.VendorEntities);
                        break;
                    // TrialBalance reads GeneralSummaryReportResponse, matching GetResponseType.
                    case EntityType.TrialBalance:
                        GeneralSummaryReportResponse sumResp = (GeneralSummaryReportResponse)appResponse;
                        entities.AddRange(sumResp.Entities);
                        break;
                    // Both aging values share AgingReportResponse, matching the shared case in
                    // GetResponseType. The resulting list does not record which aging value was
                    // requested.
                    case EntityType.APAgingDetail:
                    case EntityType.ARAgingDetail:
                        AgingReportResponse agingResp = (AgingReportResponse)appResponse;
                        entities.AddRange(agingResp.Entities);
                        break;
                    // CustomTxnDetail reads CustomDetailReportResponse, matching GetResponseType.
                    case EntityType.CustomTxnDetail:
                        CustomDetailReportResponse customResp = (CustomDetailReportResponse)appResponse;
                        entities.AddRange(customResp.Entities);
                        break;
                }

            }

            // The list is new on every call and belongs to the caller. Its items are references to
            // the same record objects held by the responses, so changing a record through it also
            // changes the response's record.
            return entities;
        }

    }
}
