/*
 * Holds one sales transaction line in the shape XmlSerializer reads and writes. Each property
 * carries an XmlElement name, so the line's XML maps field by field onto plain backing fields with
 * no checks or conversion. Amounts, quantities and dates stay strings, and references to other
 * records are FieldRefEntity or FieldItem objects. Card data and custom fields nest as their own
 * types, and null properties are left out when the line is written.
 */
namespace Dalteren.PRIVERIO
{
    using System.Xml;
    using System.Xml.Serialization;
    using System.Collections.Generic;

    using global::PRIVERIO.QuickBooks.Field;

    public class SalesLine
    {
        private string txnLineId;
        private FieldItem item;
        private string desc;
        private string qty;
        private string rate;
        private string ratePercent;
        private FieldRefEntity pLevel;
        private string serialNo;
        private string lotNo;
        private FieldRefEntity fClass;
        private string amt;
        private string serviceDate;
        private FieldRefEntity fSTaxCode;
        private string other1;
        private string other2;
        private string markupPrice;
        private string markupPercent;
        private string uOfM;
        private FieldRefEntity invSite;
        private FieldRefEntity invSiteLoc;
        private CreditCardTxnInfo creditCardTxnInfo;
        private List<CustomField> customFields;

        [XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID
        {
            get { return txnLineId; }
            set { txnLineId = value; }
        }
        /// <summary>
        /// The property name differs from the XML: Item is read from and written as ItemRef, and
        /// below Description maps to Desc, SerialNo to SerialNumber and LotNo to LotNumber.
        /// </summary>
        [XmlElement(ElementName = "ItemRef")]
        public FieldItem Item
        {
            get { return item; }
            set { item = value; }
        }
        [XmlElement(ElementName = "Desc")]
        public string Description
        {
            get { return desc; }
            set { desc = value; }
        }
        /// <summary>
        /// Quantity, Rate, RatePercent and Amount are kept as text, so a value such as 2.50 passes
        /// through exactly as written, with no parsing, rounding or culture conversion.
        /// </summary>
        [XmlElement(ElementName = "Quantity")]
        public string Quantity
        {
            get { return qty; }
            set { qty = value; }
        }
        [XmlElement(ElementName = "Rate")]
        public string Rate
        {
            get { return rate; }
            set { rate = value; }
        }
        [XmlElement(ElementName = "RatePercent")]
        public string RatePercent
        {
            get { return ratePercent; }
            set { ratePercent = value; }
        }
        [XmlElement(ElementName = "PriceLevelRef")]
        public FieldRefEntity PriceLevel
        {
            get { return pLevel; }
            set { pLevel = value; }
        }
        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNo
        {
            get { return serialNo; }
            set { serialNo = value; }
        }
        [XmlElement(ElementName = "LotNumber")]
        public string LotNo
        {
            get { return lotNo; }
            set { lotNo = value; }
        }
        /// <summary>
        /// FieldClass maps to ClassRef and FieldSalesTaxCode to SalesTaxCodeRef, and each is a
        /// nested reference element.
        /// </summary>
        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity FieldClass
        {
            get { return fClass; }
            set { fClass = value; }
        }
        [XmlElement(ElementName = "Amount")]
        public string Amount
        {
            get { return amt; }
            set { amt = value; }
        }
        [XmlElement(ElementName = "ServiceDate")]
        public string ServiceDate
        {
            get { return serviceDate; }
            set { serviceDate = value; }
        }
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity FieldSalesTaxCode
        {
            get { return fSTaxCode; }
            set { fSTaxCode = value; }
        }
        [XmlElement(ElementName = "Other1")]
        public string Other1
        {
            get { return other1; }
            set { other1 = value; }
        }
        [XmlElement(ElementName = "Other2")]
        public string Other2
        {
            get { return other2; }
            set { other2 = value; }
        }
        /// <summary>
        /// The names differ here too: MarkupPrice is bound to the MarkupRate element and
        /// MarkupPercent to MarkupRatePercent, so search the XML by element name, not by property.
        /// </summary>
        [XmlElement(ElementName = "MarkupRate")]
        public string MarkupPrice
        {
            get { return markupPrice; }
            set { markupPrice = value; }
        }
        [XmlElement(ElementName = "MarkupRatePercent")]
        public string MarkupPercent
        {
            get { return markupPercent; }
            set { markupPercent = value; }
        }
        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure
        {
            get { return uOfM; }
            set { uOfM = value; }
        }
        [XmlElement(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite
        {
            get { return invSite; }
            set { invSite = value; }
        }
        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation
        {
            get { return invSiteLoc; }
            set { invSiteLoc = value; }
        }
        /// <summary>
        /// The property shares its type's name, which C# allows, and binds to a nested
        /// CreditCardTxnInfo element.
        /// </summary>
        [XmlElement(ElementName = "CreditCardTxnInfo")]
        public CreditCardTxnInfo CreditCardTxnInfo
        {
            get { return creditCardTxnInfo; }
            set { creditCardTxnInfo = value; }
        }
        /// <summary>
        /// XmlElement on a list flattens it: each DataExtRet sibling inside the line becomes one
        /// CustomField entry, with no wrapping element around the group.
        /// </summary>
        [XmlElement(ElementName = "DataExtRet")]
        public List<CustomField> CustomFields
        {
            get { return customFields; }
            set { customFields = value; }
        }
    }
}
