/*
 * Holds one sales-tax item read from or written as an ItemSalesTaxRet element, extending
 * ListEntity with a description, a tax rate and references to a class and a tax vendor. Properties
 * are plain accessors over private fields, and XmlSerializer matches elements by the names in the
 * attributes.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("ItemSalesTaxRet")]
    public class ItemSalesTax : ListEntity
    {
        private FieldBarCode _barCode;
        private string _barCodeValue;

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


        private string _itemDescription;

        /// <summary>
        /// The element is ItemDesc although the property is ItemDescription; the attribute name is
        /// what must stay stable for existing XML.
        /// </summary>
        [XmlElement(ElementName = "ItemDesc")]
        public string ItemDescription
        {
            get { return this._itemDescription; }
            set { this._itemDescription = value; }
        }

        private string _taxRate;

        /// <summary>
        /// Kept as text, so no format or range is enforced on the rate.
        /// </summary>
        [XmlElement(ElementName = "TaxRate")]
        public string TaxRate
        {
            get { return this._taxRate; }
            set { this._taxRate = value; }
        }

        private FieldRefEntity _taxVendor;

        [XmlElement(ElementName = "TaxVendorRef")]
        public FieldRefEntity TaxVendor
        {
            get { return this._taxVendor; }
            set { this._taxVendor = value; }
        }

    }
}
