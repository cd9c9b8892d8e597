/*
 * Maps an ItemFixedAssetRet XML element onto a ListEntity subclass through XmlSerializer
 * attributes, with a nested FixedAssetSalesInfo type for the sales block. Each serialized member
 * binds to one fixed child element name, so the XML shape is the contract, not the C# names.
 * Dates, costs and values are kept as raw element text, with no parsing or checks here.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("ItemFixedAssetRet")]
    public class ItemFixedAsset : ListEntity
    {
        /// <summary>
        /// Marked XmlIgnore, so the serializer neither reads nor writes it; only BarCodeValue is
        /// carried in the XML.
        /// </summary>
        [XmlIgnore]
        public FieldBarCode BarCode { get; set; }

        [XmlElement(ElementName = "BarCodeValue")]
        public string BarCodeValue { get; set; }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }
        
        [XmlElement(ElementName = "AcquiredAs")]
        public string AcquiredAs { get; set; }
        
        [XmlElement(ElementName = "PurchaseDesc")]
        public string PurchaseDesc { get; set; }
        
        /// <summary>
        /// Kept as a string, so the date text is stored unchanged and any format conversion is left
        /// to callers.
        /// </summary>
        [XmlElement(ElementName = "PurchaseDate")]
        public string PurchaseDate { get; set; }
        
        [XmlElement(ElementName = "PurchaseCost")]
        public string PurchaseCost { get; set; }
        
        [XmlElement(ElementName = "VendorOrPayeeName")]
        public string VendorOrPayeeName { get; set; }
        
        [XmlElement(ElementName = "AssetAccountRef")]
        public FieldRefEntity AssetAccount { get; set; }
        
        /// <summary>
        /// Bound to one nested element whose SalesDesc, SalesDate, SalesPrice and SalesExpense
        /// children fill a FixedAssetSalesInfo.
        /// </summary>
        [XmlElement(ElementName = "FixedAssetSalesInfo")]
        public FixedAssetSalesInfo FixedAssetSalesInfo { get; set; }
        
        /// <summary>
        /// The property name differs from the element name. Renaming the property leaves the XML
        /// untouched, but changing ElementName changes which element is read and written.
        /// </summary>
        [XmlElement(ElementName = "AssetDesc")]
        public string AssetDescription { get; set; }
        
        [XmlElement(ElementName = "Location")]
        public string Location { get; set; }
        
        [XmlElement(ElementName = "PONumber")]
        public string PONumber { get; set; }
        
        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNumber { get; set; }
        
        [XmlElement(ElementName = "WarrantyExpDate")]
        public string WarrantyExpiryDate { get; set; }
        
        [XmlElement(ElementName = "Notes")]
        public string Notes { get; set; }
        
        [XmlElement(ElementName = "AssetNumber")]
        public string AssetNumber { get; set; }
        
        [XmlElement(ElementName = "CostBasis")]
        public string CostBasis { get; set; }
        
        [XmlElement(ElementName = "YearEndAccumulatedDepreciation")]
        public string YearEndAccumulatedDepreciation { get; set; }

        [XmlElement(ElementName = "YearEndBookValue")]
        public string YearEndBookValue { get; set; }
    }

    public class FixedAssetSalesInfo
    {
        [XmlElement(ElementName = "SalesDesc")]
        public string SalesDesc { get; set; }
        
        [XmlElement(ElementName = "SalesDate")]
        public string SalesDate { get; set; }

        [XmlElement(ElementName = "SalesPrice")]
        public string SalesPrice { get; set; }

        [XmlElement(ElementName = "SalesExpense")]
        public string SalesExpense { get; set; }



        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before it
        /// fills the properties. Without this one, deserialization would fail, because another
        /// constructor is declared.
        /// </summary>
        public FixedAssetSalesInfo() { }

        public FixedAssetSalesInfo(string salesDesc, string salesDate, string salesPrice, string salesExpense)
        {
            this.SalesDesc = salesDesc;
            this.SalesDate = salesDate;
            this.SalesPrice = salesPrice;
            this.SalesExpense = salesExpense;
        }
    }
}
