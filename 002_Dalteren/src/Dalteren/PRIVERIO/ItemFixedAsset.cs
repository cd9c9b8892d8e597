/*
 * Describes one fixed-asset record read from or written to an ItemFixedAssetRet XML element,
 * adding asset-specific fields to whatever ListEntity carries. Every property is a plain get/set
 * over its own backing field, so the class only holds data, and XmlSerializer drives the mapping
 * through the attribute on each property. Amounts and dates stay strings that no code here parses.
 * References to other records are FieldRefEntity values, and sale details nest as a separate
 * FixedAssetSalesInfo element.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// The root name applies only when this type is serialized as the document root; where it is
    /// nested, the containing property's element name is used instead.
    /// </summary>
    [XmlRoot("ItemFixedAssetRet")]
    public class ItemFixedAsset : ListEntity
    {
        private FieldBarCode _barCode;
        private string _barCodeValue;

        /// <summary>
        /// Marked XmlIgnore, so BarCode is neither written nor read by XmlSerializer; only
        /// BarCodeValue travels in the XML, and nothing in this class keeps the two in step.
        /// </summary>
        [XmlIgnore]
        public FieldBarCode BarCode
        {
            get { return _barCode; }
            set { _barCode = value; }
        }

        [XmlElement(ElementName = "BarCodeValue")]
        public string BarCodeValue
        {
            get { return this._barCodeValue; }
            set { this._barCodeValue = value; }
        }

        private FieldRefEntity _class;

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class
        {
            get { return this._class; }
            set { this._class = value; }
        }

        private string _acquiredAs;

        [XmlElement(ElementName = "AcquiredAs")]
        public string AcquiredAs
        {
            get { return this._acquiredAs; }
            set { this._acquiredAs = value; }
        }

        private string _purchaseDescription;

        /// <summary>
        /// The ElementName, not the property or field name, decides the mapping, so the property
        /// can be renamed freely but changing ElementName breaks reading existing XML; the same
        /// holds for AssetDesc and WarrantyExpDate below.
        /// </summary>
        [XmlElement(ElementName = "PurchaseDesc")]
        public string PurchaseDesc
        {
            get { return this._purchaseDescription; }
            set { this._purchaseDescription = value; }
        }

        private string _purchaseDate;

        [XmlElement(ElementName = "PurchaseDate")]
        public string PurchaseDate
        {
            get { return this._purchaseDate; }
            set { this._purchaseDate = value; }
        }

        private string _purchaseCost;

        [XmlElement(ElementName = "PurchaseCost")]
        public string PurchaseCost
        {
            get { return this._purchaseCost; }
            set { this._purchaseCost = value; }
        }

        private string _vendorOrPayeeName;

        [XmlElement(ElementName = "VendorOrPayeeName")]
        public string VendorOrPayeeName
        {
            get { return this._vendorOrPayeeName; }
            set { this._vendorOrPayeeName = value; }
        }

        private FieldRefEntity _assetAccount;

        [XmlElement(ElementName = "AssetAccountRef")]
        public FieldRefEntity AssetAccount
        {
            get { return this._assetAccount; }
            set { this._assetAccount = value; }
        }

        private FixedAssetSalesInfo _fixedAssetSalesInfo;

        /// <summary>
        /// The property shares its type's name, which C# allows; when the element is absent from
        /// the input the property stays null, so callers must check it before reading sale details.
        /// </summary>
        [XmlElement(ElementName = "FixedAssetSalesInfo")]
        public FixedAssetSalesInfo FixedAssetSalesInfo
        {
            get { return this._fixedAssetSalesInfo; }
            set { this._fixedAssetSalesInfo = value; }
        }

        private string _assetDescription;

        [XmlElement(ElementName = "AssetDesc")]
        public string AssetDescription
        {
            get { return this._assetDescription; }
            set { this._assetDescription = value; }
        }

        private string _location;

        [XmlElement(ElementName = "Location")]
        public string Location
        {
            get { return this._location; }
            set { this._location = value; }
        }

        private string _poNumber;

        [XmlElement(ElementName = "PONumber")]
        public string PONumber
        {
            get { return this._poNumber; }
            set { this._poNumber = value; }
        }

        private string _serialNumber;

        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNumber
        {
            get { return this._serialNumber; }
            set { this._serialNumber = value; }
        }

        private string _warrantyExpiryDate;

        [XmlElement(ElementName = "WarrantyExpDate")]
        public string WarrantyExpiryDate
        {
            get { return this._warrantyExpiryDate; }
            set { this._warrantyExpiryDate = value; }
        }

        private string _notes;

        [XmlElement(ElementName = "Notes")]
        public string Notes
        {
            get { return this._notes; }
            set { this._notes = value; }
        }

        private string _assetNumber;

        [XmlElement(ElementName = "AssetNumber")]
        public string AssetNumber
        {
            get { return this._assetNumber; }
            set { this._assetNumber = value; }
        }

        /// <summary>
        /// CostBasis and the two year-end figures are stored as given; nothing here derives book
        /// value from cost and accumulated depreciation, so the three can disagree.
        /// </summary>
        private string _costBasis;

        [XmlElement(ElementName = "CostBasis")]
        public string CostBasis
        {
            get { return this._costBasis; }
            set { this._costBasis = value; }
        }

        private string _yearEndAccumulatedDepreciation;

        [XmlElement(ElementName = "YearEndAccumulatedDepreciation")]
        public string YearEndAccumulatedDepreciation
        {
            get { return this._yearEndAccumulatedDepreciation; }
            set { this._yearEndAccumulatedDepreciation = value; }
        }

        private string _yearEndBookValue;

        [XmlElement(ElementName = "YearEndBookValue")]
        public string YearEndBookValue
        {
            get { return this._yearEndBookValue; }
            set { this._yearEndBookValue = value; }
        }
    }
}
