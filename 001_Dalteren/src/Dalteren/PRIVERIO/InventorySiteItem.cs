/*
 * Maps an ItemSitesRet XML element onto a flat object through XmlSerializer attributes. Four
 * reference elements become FieldRefEntity values, and eight quantity-style elements are kept as
 * strings. Each public property simply forwards to its private field, so whatever the serializer
 * reads is what callers get, with no validation or conversion. ItemSites maps the same element
 * names, so either type can read the same fragment.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// The root name applies only when this type is the document's top element; when it appears as
    /// a member of another type, that member's attribute sets the element name instead.
    /// </summary>
    [XmlRoot(ElementName = "ItemSitesRet")]
    public class InventorySiteItem : ListEntity
    {
        private FieldRefEntity itemInventoryAssemply;
        private FieldRefEntity itemInventory;
        private FieldRefEntity inventorySite;
        private FieldRefEntity inventorySiteLocation;
        /// <summary>
        /// Quantities and levels are held as the raw element text. An absent element leaves null
        /// and no number parsing happens here, so callers that do arithmetic must parse the value
        /// and handle null or empty text themselves.
        /// </summary>
        private string reorderLevel;
        private string quantityOnHand;
        private string quantityOnPurchaseOrders;
        private string quantityOnSalesOrders;
        private string quantityToBeBuiltByPendingBuildTxns;
        private string quantityRequiredByPendingBuildTxns;
        private string quantityOnPendingTransfers;
        private string assemblyBuildPoint;

        /// <summary>
        /// The element name, not the property name, ties this to the XML. Renaming the property
        /// leaves the mapping unchanged, while changing ElementName would stop existing XML from
        /// filling it.
        /// </summary>
        [XmlElement(ElementName = "ItemInventoryAssemblyRef")]
        public FieldRefEntity ItemInventoryAssemply
        {
            get { return this.itemInventoryAssemply; }
            set { this.itemInventoryAssemply = value; }
        }

        [XmlElement(ElementName = "ItemInventoryRef")]
        public FieldRefEntity ItemInventory
        {
            get { return this.itemInventory; }
            set { this.itemInventory = value; }
        }

        [XmlElement(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite
        {
            get { return this.inventorySite; }
            set { this.inventorySite = value; }
        }

        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation
        {
            get { return this.inventorySiteLocation; }
            set { this.inventorySiteLocation = value; }
        }

        [XmlElement(ElementName = "ReorderLevel")]
        public string ReorderLevel
        {
            get { return this.reorderLevel; }
            set { this.reorderLevel = value; }
        }

        [XmlElement(ElementName = "QuantityOnHand")]
        public string QuantityOnHand
        {
            get { return this.quantityOnHand; }
            set { this.quantityOnHand = value; }
        }

        [XmlElement(ElementName = "QuantityOnPurchaseOrders")]
        public string QuantityOnPurchaseOrders
        {
            get { return this.quantityOnPurchaseOrders; }
            set { this.quantityOnPurchaseOrders = value; }
        }

        [XmlElement(ElementName = "QuantityOnSalesOrders")]
        public string QuantityOnSalesOrders
        {
            get { return this.quantityOnSalesOrders; }
            set { this.quantityOnSalesOrders = value; }
        }

        [XmlElement(ElementName = "QuantityToBeBuiltByPendingBuildTxns")]
        public string QuantityToBeBuiltByPendingBuildTxns
        {
            get { return this.quantityToBeBuiltByPendingBuildTxns; }
            set { this.quantityToBeBuiltByPendingBuildTxns = value; }
        }

        [XmlElement(ElementName = "QuantityRequiredByPendingBuildTxns")]
        public string QuantityRequiredByPendingBuildTxns
        {
            get { return this.quantityRequiredByPendingBuildTxns; }
            set { this.quantityRequiredByPendingBuildTxns = value; }
        }

        [XmlElement(ElementName = "QuantityOnPendingTransfers")]
        public string QuantityOnPendingTransfers
        {
            get { return this.quantityOnPendingTransfers; }
            set { this.quantityOnPendingTransfers = value; }
        }

        [XmlElement(ElementName = "AssemblyBuildPoint")]
        public string AssemblyBuildPoint
        {
            get { return this.assemblyBuildPoint; }
            set { this.assemblyBuildPoint = value; }
        }
    }
}
