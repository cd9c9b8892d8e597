/*
 * Maps an ItemPaymentRet XML element onto a ListEntity subclass; each of the three Ref members
 * binds to one nested FieldRefEntity element.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("ItemPaymentRet")]
    public class ItemPayment : ListEntity
    {
        /// <summary>
        /// XmlIgnore keeps this out of the XML, so the barcode is carried only as the BarCodeValue
        /// text.
        /// </summary>
        [XmlIgnore]
        public FieldBarCode BarCode { get; set; }

        [XmlElement(ElementName = "BarCodeValue")]
        public string BarCodeValue { get; set; }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }

        [XmlElement(ElementName = "ItemDesc")]
        public string ItemDesc { get; set; }

        [XmlElement(ElementName = "DepositToAccountRef")]
        public FieldRefEntity DepositToAccount { get; set; }

        [XmlElement(ElementName = "PaymentMethodRef")]
        public FieldRefEntity PaymentMethod { get; set; }
    }
}
