/*
 * Maps an ItemSitesRet XML element onto an object through XmlSerializer. To the members inherited
 * from ListEntity, it adds references to a site, a location and items, plus stock figures for each
 * site. Each reference is a FieldRefEntity, and every other value is kept as the element's text.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot(ElementName = "ItemSitesRet")]
    public class ItemSites : ListEntity
    {
        [XmlElement(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite { get; set; }

        [XmlElement(ElementName = "ItemInventoryAssemblyRef")]
        public FieldRefEntity ItemInventoryAssembly { get; set; }

        [XmlElement(ElementName = "ItemInventoryRef")]
        public FieldRefEntity ItemInventory { get; set; }

        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation { get; set; }

        /// <summary>
        /// These quantity values are strings, so the serializer copies their text unchanged and
        /// never fails on number format. An element missing from the input leaves its property
        /// null, so callers must parse and check the values themselves.
        /// </summary>
        [XmlElement(ElementName = "ReorderLevel")]
        public string ReorderLevel { get; set; }

        [XmlElement(ElementName = "QuantityOnHand")]
        public string QuantityOnHand { get; set; }

        [XmlElement(ElementName = "QuantityOnPurchaseOrders")]
        public string QuantityOnPurchaseOrders { get; set; }

        [XmlElement(ElementName = "QuantityOnSalesOrders")]
        public string QuantityOnSalesOrders { get; set; }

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
