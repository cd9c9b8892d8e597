/*
 * Maps an inventory assembly record, whose XML root is ItemInventoryAssemblyRet, onto properties
 * for XmlSerializer, with each component held as a nested ItemInventoryAssemblyLine. References to
 * other records use FieldRefEntity, and amounts and quantities are kept as strings. The barcode
 * object, total value and inventory date are marked XmlIgnore, so they are never written to or
 * read from the XML. Barcode text travels only through BarCodeValue.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("ItemInventoryAssemblyRet")]
    public class ItemAssembly : ListEntity
    {
        /// <summary>
        /// Excluded from XML, so a value set here is lost on a round trip; only BarCodeValue
        /// carries the barcode through serialization.
        /// </summary>
        [XmlIgnore()]
        public FieldBarCode BarCode { get; set; }
        [XmlElement(ElementName = "BarCodeValue")]
        public String BarCodeValue { get; set; }
        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }
        [XmlElement(ElementName = "ManufacturerPartNumber")]
        public String ManufacturerPartNumber { get; set; }
        [XmlElement(ElementName = "UnitOfMeasureSetRef")]
        public FieldRefEntity UnitOfMeasureSet { get; set; }
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode { get; set; }
        [XmlElement(ElementName = "SalesDesc")]
        public String SalesDescription { get; set; }
        /// <summary>
        /// Prices, costs and quantities stay strings, so the XML text passes through as is, with no
        /// number parsing or culture formatting.
        /// </summary>
        [XmlElement(ElementName = "SalesPrice")]
        public String SalesPrice { get; set; }
        [XmlElement(ElementName = "IncomeAccountRef")]
        public FieldRefEntity IncomeAccount { get; set; }
        [XmlElement(ElementName = "PurchaseDesc")]
        public String PurchaseDescription { get; set; }
        [XmlElement(ElementName = "PurchaseCost")]
        public String PurchaseCost { get; set; }
        [XmlElement(ElementName = "COGSAccountRef")]
        public FieldRefEntity COGSAccount { get; set; }
        [XmlElement(ElementName = "PrefVendorRef")]
        public FieldRefEntity PrefVendor { get; set; }
        [XmlElement(ElementName = "AssetAccountRef")]
        public FieldRefEntity AssetAccount { get; set; }
        [XmlElement(ElementName = "BuildPoint")]
        public String BuildPoint { get; set; }
        [XmlElement(ElementName = "Max")]
        public String Max { get; set; }
        [XmlElement(ElementName = "QuantityOnHand")]
        public String QuantityOnHand { get; set; }
        /// <summary>
        /// TotalValue and InventoryDate hold only what the program sets in memory, since neither
        /// maps to an element.
        /// </summary>
        [XmlIgnore()]
        public String TotalValue { get; set; }
        [XmlIgnore()]
        public String InventoryDate { get; set; }
        [XmlElement(ElementName = "AverageCost")]
        public String AverageCost { get; set; }
        [XmlElement(ElementName = "QuantityOnOrder")]
        public String QuantityOnOrder { get; set; }
        [XmlElement(ElementName = "QuantityOnSalesOrder")]
        public String QuantityOnSalesOrder { get; set; }
        /// <summary>
        /// XmlElement on a list writes each component as a repeated ItemInventoryAssemblyLine
        /// element directly under the root, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "ItemInventoryAssemblyLine")]
        public List<ItemInventoryAssemblyLine> ItemInventoryAssemblyLine { get; set; }
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public ItemAssembly() { }
    }

    /// <summary>
    /// One component of the assembly, giving which inventory item is used and how many; its element
    /// name comes from the list property above.
    /// </summary>
    public class ItemInventoryAssemblyLine : ListEntity
    {
        [XmlElement(ElementName = "ItemInventoryRef")]
        public FieldRefEntity ItemInventory { get; set; }
        [XmlElement(ElementName = "Quantity")]
        public String Quantity { get; set; }
        public ItemInventoryAssemblyLine() { }
    }
}
