/*
 * Reads ItemSitesRet elements with XmlSerializer into a flat object holding four references and
 * eight string quantities, using the same element names as InventorySiteItem. Properties only
 * forward to private fields, so no conversion, default or check sits between the XML and callers.
 * Any public members inherited from ListEntity are mapped from the same element as well.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// XmlRoot matters only when this type is the top element being read or written; when it is
    /// nested under another type, that member's attribute names the element.
    /// </summary>
    [XmlRoot(ElementName = "ItemSitesRet")]
    public class ItemSites : ListEntity
    {
        /// <summary>
        /// Reference fields stay null when their Ref element is missing, so code that reads
        /// InventorySite or the item references must check for null before reaching into them.
        /// </summary>
        private FieldRefEntity inventorySite;
        private FieldRefEntity itemInventoryAssemply;
        private FieldRefEntity itemInventory;
        private FieldRefEntity inventorySiteLocation;
        /// <summary>
        /// All quantity values are kept as text: a value such as 12.5 stays the string "12.5", and
        /// an empty element yields an empty string rather than zero.
        /// </summary>
        private string reorderLevel;
        private string quantityOnHand;
        private string quantityOnPurchaseOrders;
        private string quantityOnSalesOrders;
        private string quantityToBeBuiltByPendingBuildTxns;
        private string quantityRequiredByPendingBuildTxns;
        private string quantityOnPendingTransfers;
        private string assemblyBuildPoint;

        [XmlElement(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite
        {
            get { return this.inventorySite; }
            set { this.inventorySite = value; }
        }

        /// <summary>
        /// Reads ItemInventoryAssemblyRef. Only ElementName links the property to the XML, so the
        /// property can be renamed without affecting deserialization.
        /// </summary>
        [XmlElement(ElementName = "ItemInventoryAssemblyRef")]
        public FieldRefEntity ItemInventoryAssembly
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
