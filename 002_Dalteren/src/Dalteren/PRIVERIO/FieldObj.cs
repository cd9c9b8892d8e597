/*
 * Plain data classes that XmlSerializer maps to and from XML elements for component lines,
 * credits, tax lines, currencies, inventory sites and per-site item quantities. Each XmlElement
 * attribute ties a property to the element of that name, and XmlRoot sets the element name used
 * when the class is the document root. Numbers and dates are kept as strings, so no parsing
 * happens during deserialization and callers must convert them.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Class to hold information of component item line details
    /// </summary>
    [XmlRoot(ElementName = "ComponentItemLineRet")]
    public class ComponentItemLine
    {
        /// <summary>
        /// When deserializing, a property whose element is absent is left at its default, which is
        /// null for these references and strings.
        /// </summary>
        [XmlElement(ElementName = "ItemRef")]
        public FieldRefEntity Item { get; set; }
        [XmlElement(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite { get; set; }
        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation { get; set; }
        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNumber { get; set; }
        [XmlElement(ElementName = "LotNumber")]
        public string LotNumber { get; set; }
        [XmlElement(ElementName = "ExpirationDateForSerialLotNumber")]
        public string ExpirationDateForSerialLotNumber { get; set; }
        [XmlElement(ElementName = "Desc")]
        public string Desc { get; set; }
        /// <summary>
        /// The quantities stay as raw text, so a value such as "12.5" reaches callers unparsed and
        /// is never checked as a number.
        /// </summary>
        [XmlElement(ElementName = "QuantityOnHand")]
        public string QuantityOnHand { get; set; }
        [XmlElement(ElementName = "QuantityNeeded")]
        public string QuantityNeeded { get; set; }
    }

    /// <summary>
    /// Class to hold information for parent credit type
    /// </summary>
    public class FieldSetCredit
    {
        /// <summary>
        /// With no XmlRoot, serializing this class as a root element uses the class name
        /// FieldSetCredit as the element name.
        /// </summary>
        [XmlElement(ElementName = "CreditTxnID")]
        public string CreditTxnID { get; set; }
        [XmlElement(ElementName = "AppliedAmount")]
        public string AppliedAmount { get; set; }
        /// <summary>
        /// XmlSerializer reads this as xs:boolean, taking "true", "false", "1" or "0", and other
        /// text makes deserialization fail. An absent element leaves false, so a missing flag looks
        /// the same as an explicit false.
        /// </summary>
        [XmlElement(ElementName = "Override")]
        public bool Override { get; set; }
    }

    /// <summary>
    /// Class to hold information for Tax Line
    /// </summary>
    public class FieldTaxLine
    {
        /// <summary>
        /// With no XmlElement attributes, these two are serialized under their property names.
        /// </summary>
        public string TaxLineId { get; set; }
        public string TaxLineName { get; set; }
    }

    /// <summary>
    /// Class to hold information for currency
    /// </summary>
    [XmlRoot(ElementName = "CurrencyRet")]
    public class Currency : ListEntity
    {
        /// <summary>
        /// Members inherited from ListEntity are serialized along with these three. ExchangeRate
        /// and AsOfDate stay strings, so no culture-specific parsing happens here.
        /// </summary>
        [XmlElement(ElementName = "CurrencyCode")]
        public string CurrencyCode { get; set; }
        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }
        [XmlElement(ElementName = "AsOfDate")]
        public string AsOfDate { get; set; }
    }

    /// <summary>
    /// Class to hold information for inventory site
    /// </summary>
    [XmlRoot(ElementName = "InventorySiteRet")]
    public class InventorySite : ListEntity
    {
        [XmlElement(ElementName = "ParentSiteRef")]
        public FieldRefEntity ParentSite { get; set; }
        /// <summary>
        /// The property name differs from the element name, so code must use Description while the
        /// XML uses SiteDesc.
        /// </summary>
        [XmlElement(ElementName = "SiteDesc")]
        public string Description { get; set; }
        [XmlElement(ElementName = "Contact")]
        public string Contact { get; set; }
        [XmlElement(ElementName = "Phone")]
        public string Phone { get; set; }
        [XmlElement(ElementName = "Fax")]
        public string Fax { get; set; }
        [XmlElement(ElementName = "Email")]
        public string Email { get; set; }
        /// <summary>
        /// SiteAddress and SiteAddressBlock are separate elements, each read into its own FieldAddr
        /// instance.
        /// </summary>
        [XmlElement(ElementName = "SiteAddress")]
        public FieldAddr SiteAddr { get; set; }
        [XmlElement(ElementName = "SiteAddressBlock")]
        public FieldAddr SiteAddrBlock { get; set; }
    }

    /// <summary>
    /// Class to hold information for inventory site item
    /// </summary>
    [XmlRoot(ElementName = "ItemSitesRet")]
    public class InventorySiteItem : ListEntity
    {
        /// <summary>
        /// The property ItemInventoryAssemply is filled from ItemInventoryAssemblyRef. It sits
        /// beside ItemInventory, and either one stays null when its element is absent.
        /// </summary>
        [XmlElement(ElementName = "ItemInventoryAssemblyRef")]
        public FieldRefEntity ItemInventoryAssemply { get; set; }
        [XmlElement(ElementName = "ItemInventoryRef")]
        public FieldRefEntity ItemInventory { get; set; }
        [XmlElement(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite { get; set; }
        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation { get; set; }
        [XmlElement(ElementName = "ReorderLevel")]
        public string ReorderLevel { get; set; }
        [XmlElement(ElementName = "QuantityOnHand")]
        public string QuantityOnHand { get; set; }
        [XmlElement(ElementName = "QuantityOnPurchaseOrders")]
        public string QuantityOnPurchaseOrders { get; set; }
        [XmlElement(ElementName = "QuantityOnSalesOrders")]
        public string QuantityOnSalesOrders { get; set; }
        /// <summary>
        /// The pending-build quantities are also strings and are never parsed or checked against
        /// each other here.
        /// </summary>
        [XmlElement(ElementName = "QuantityToBeBuiltByPendingBuildTxns")]
        public string QuantityToBeBuiltByPendingBuildTxns { get; set; }
        [XmlElement(ElementName = "QuantityRequiredByPendingBuildTxns")]
        public string QuantityRequiredByPendingBuildTxns { get; set; }
        [XmlElement(ElementName = "QuantityOnPendingTransfers")]
        public string QuantityOnPendingTransfers { get; set; }
        [XmlElement(ElementName = "AssemblyBuildPoint")]
        public string AssemblyBuildPoint { get; set; }
    }
}
