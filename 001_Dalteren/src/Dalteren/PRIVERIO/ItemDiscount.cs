/*
 * Maps one discount item to and from XML with XmlSerializer through plain properties over private
 * fields. Text values are kept as strings, and links to class, tax code and account are kept as
 * FieldRefEntity references. No property checks or converts its value.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Names the root element ItemDiscountRet only when this type is serialized as the document
    /// root.
    /// </summary>
    [XmlRoot("ItemDiscountRet")]
    public class ItemDiscount : ListEntity
    {
        private FieldBarCode barCode;
        private string barCodeValue;
        private FieldRefEntity itemClass;
        private string itemDesc;
        private FieldRefEntity salesTaxCode;
        private string discountRate;
        private string discountRatePercent;
        private FieldRefEntity account;
        /// <summary>
        /// XmlIgnore keeps BarCode out of XML in both directions; BarCodeValue is the serialized
        /// barcode.
        /// </summary>
        [XmlIgnore]
        public FieldBarCode BarCode
        {
            get
            {
                return barCode;
            }
            set
            {
                barCode = value;
            }
        }

        [XmlElement(ElementName = "BarCodeValue")]
        public string BarCodeValue
        {
            get
            {
                return barCodeValue;
            }
            set
            {
                barCodeValue = value;
            }
        }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class
        {
            get
            {
                return itemClass;
            }
            set
            {
                itemClass = value;
            }
        }

        [XmlElement(ElementName = "ItemDesc")]
        public string ItemDesc
        {
            get
            {
                return itemDesc;
            }
            set
            {
                itemDesc = value;
            }
        }

        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode
        {
            get
            {
                return salesTaxCode;
            }
            set
            {
                salesTaxCode = value;
            }
        }

        /// <summary>
        /// DiscountRate and DiscountRatePercent map to separate elements and are stored
        /// independently; nothing here keeps them consistent or requires that only one is set.
        /// </summary>
        [XmlElement(ElementName = "DiscountRate")]
        public string DiscountRate
        {
            get
            {
                return discountRate;
            }
            set
            {
                discountRate = value;
            }
        }

        [XmlElement(ElementName = "DiscountRatePercent")]
        public string DiscountRatePercent
        {
            get
            {
                return discountRatePercent;
            }
            set
            {
                discountRatePercent = value;
            }
        }

        /// <summary>
        /// Holds the AccountRef reference as a FieldRefEntity, left null when the element is
        /// absent.
        /// </summary>
        [XmlElement(ElementName = "AccountRef")]
        public FieldRefEntity Account
        {
            get
            {
                return account;
            }
            set
            {
                account = value;
            }
        }
    }
}
