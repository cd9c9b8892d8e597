/*
 * Maps XML query response documents onto typed lists for deserialization with XmlSerializer. Each
 * class binds one root element name ending in QueryRs and collects the repeated child elements
 * ending in Ret into its Entities list, one object per element. The classes share a base type and
 * differ only in root name and entity type. The class used to deserialize must match the
 * document's root element, or XmlSerializer rejects the document.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// XmlRoot takes effect only when this type is the top-level object handed to XmlSerializer; if
    /// the type is nested in another, the containing member's element name is used instead.
    /// </summary>
    [XmlRoot("DepositQueryRs")]
    public class DepositResponse : QueryResponse
    {
        /// <summary>
        /// XmlElement on a list means each DepositRet element sits directly under the root with no
        /// wrapping list element, and each one becomes a Deposit.
        /// </summary>
        [XmlElement(ElementName = "DepositRet")]
        public List<Deposit> Entities { get; set; }
    }

    [XmlRoot("EstimateQueryRs")]
    public class EstimateResponse : QueryResponse
    {
        [XmlElement(ElementName = "EstimateRet")]
        public List<Estimate> Entities { get; set; }
    }

    [XmlRoot("InventoryAdjustmentQueryRs")]
    public class InventoryAdjustmentResponse : QueryResponse
    {
        [XmlElement(ElementName = "InventoryAdjustmentRet")]
        public List<InventoryAdjustment> Entities { get; set; }
    }

    /// <summary>
    /// The root here is TransferInventoryQueryRs, not a name built from the class name, so element
    /// names cannot be derived from class names.
    /// </summary>
    [XmlRoot("TransferInventoryQueryRs")]
    public class InventoryTransferResponse : QueryResponse
    {
        [XmlElement(ElementName = "TransferInventoryRet")]
        public List<InventoryTransfer> Entities { get; set; }
    }

    [XmlRoot("ItemReceiptQueryRs")]
    public class ItemReceiptResponse : QueryResponse
    {
        [XmlElement(ElementName = "ItemReceiptRet")]
        public List<ItemReceipt> Entities { get; set; }
    }

    [XmlRoot("JournalEntryQueryRs")]
    public class JournalEntryResponse : QueryResponse
    {
        [XmlElement(ElementName = "JournalEntryRet")]
        public List<JournalEntry> Entities { get; set; }
    }

    [XmlRoot("PurchaseOrderQueryRs")]
    public class PurchaseOrderResponse : QueryResponse
    {
        [XmlElement(ElementName = "PurchaseOrderRet")]
        public List<PurchaseOrder> Entities { get; set; }
    }

    [XmlRoot("ReceivePaymentQueryRs")]
    public class ReceivePaymentResponse : QueryResponse
    {
        [XmlElement(ElementName = "ReceivePaymentRet")]
        public List<ReceivePayment> Entities { get; set; }
    }

    [XmlRoot("SalesOrderQueryRs")]
    public class SalesOrderResponse : QueryResponse
    {
        [XmlElement(ElementName = "SalesOrderRet")]
        public List<SalesOrder> Entities { get; set; }
    }

    [XmlRoot("SalesReceiptQueryRs")]
    public class SalesReceiptResponse : QueryResponse
    {
        [XmlElement(ElementName = "SalesReceiptRet")]
        public List<SalesReceipt> Entities { get; set; }
    }

    /// <summary>
    /// Statement charges arrive under the shorter root ChargeQueryRs with ChargeRet children.
    /// </summary>
    [XmlRoot("ChargeQueryRs")]
    public class StatementChargeResponse : QueryResponse
    {
        [XmlElement(ElementName = "ChargeRet")]
        public List<StatementCharge> Entities { get; set; }
    }

    [XmlRoot("TimeTrackingQueryRs")]
    public class TimeTrackingResponse : QueryResponse
    {
        [XmlElement(ElementName = "TimeTrackingRet")]
        public List<TimeTracking> Entities { get; set; }
    }

    /// <summary>
    /// TransferQueryRs and TransferInventoryQueryRs are distinct roots, so Transfer and
    /// InventoryTransfer results deserialize through different classes.
    /// </summary>
    [XmlRoot("TransferQueryRs")]
    public class TransferResponse : QueryResponse
    {
        [XmlElement(ElementName = "TransferRet")]
        public List<Transfer> Entities { get; set; }
    }

    [XmlRoot("VehicleMileageQueryRs")]
    public class VehicleMilegeResponse : QueryResponse
    {
        [XmlElement(ElementName = "VehicleMileageRet")]
        public List<VehicleMilege> Entities { get; set; }
    }

    [XmlRoot("VendorCreditQueryRs")]
    public class VendorCreditResponse : QueryResponse
    {
        [XmlElement(ElementName = "VendorCreditRet")]
        public List<VendorCredit> Entities { get; set; }
    }

    [XmlRoot("AccountQueryRs")]
    public class AccountResponse : QueryResponse
    {
        [XmlElement(ElementName = "AccountRet")]
        public List<Account> Entities { get; set; }
    }

    [XmlRoot("CustomerQueryRs")]
    public class CustomerResponse : QueryResponse
    {
        [XmlElement(ElementName = "CustomerRet")]
        public List<Customer> Entities { get; set; }
    }

    [XmlRoot("EmployeeQueryRs")]
    public class EmployeeResponse : QueryResponse
    {
        [XmlElement(ElementName = "EmployeeRet")]
        public List<Employee> Entities { get; set; }
    }

    [XmlRoot("InventorySiteQueryRs")]
    public class InventorySiteResponse : QueryResponse
    {
        [XmlElement(ElementName = "InventorySiteRet")]
        public List<InventorySite> Entities { get; set; }
    }

    /// <summary>
    /// The root is ItemInventoryAssemblyQueryRs, while the class and entity drop the Inventory part
    /// of the name.
    /// </summary>
    [XmlRoot("ItemInventoryAssemblyQueryRs")]
    public class ItemAssemblyResponse : QueryResponse
    {
        [XmlElement(ElementName = "ItemInventoryAssemblyRet")]
        public List<ItemAssembly> Entities { get; set; }
    }
}
