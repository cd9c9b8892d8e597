/*
 * Represents a sales-tax group as an ItemSalesTaxGroupRet XML element, extending ListEntity with a
 * description and a list of references to the sales-tax items it groups.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("ItemSalesTaxGroupRet")]
    public class ItemSalesTaxGroup : ListEntity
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
 
        private List<FieldRefEntity> _itemSalesTax;

        /// <summary>
        /// XmlElement on a list makes each entry its own repeated ItemSalesTaxRef element with no
        /// wrapping element; list order follows document order.
        /// </summary>
        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public List<FieldRefEntity> ItemSalesTax
        {
            get { return this._itemSalesTax; }
            set { this._itemSalesTax = value; }
        }

        private string _itemDescription;

        [XmlElement(ElementName = "ItemDesc")]
        public string ItemDescription
        {
            get { return this._itemDescription; }
            set { this._itemDescription = value; }
        }
    }
}
