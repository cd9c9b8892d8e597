/*
 * Carries one payment-item record mapped to an ItemPaymentRet XML element on top of the ListEntity
 * base, with references to a class, a deposit account and a payment method held as FieldRefEntity
 * values. Each property is a plain accessor pair over its own field, and XmlSerializer uses the
 * attributes to match elements; any element missing from the input leaves its property null.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("ItemPaymentRet")]
    public class ItemPayment : ListEntity
    {
        private FieldBarCode _barCode;
        private string _barCodeValue;

        /// <summary>
        /// Excluded from the XML; only the string BarCodeValue is serialized.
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

        private string _itemDesc;

        [XmlElement(ElementName = "ItemDesc")]
        public string ItemDesc
        {
            get { return this._itemDesc; }
            set { this._itemDesc = value; }
        }

        private FieldRefEntity _depositToAccount;

        [XmlElement(ElementName = "DepositToAccountRef")]
        public FieldRefEntity DepositToAccount
        {
            get { return this._depositToAccount; }
            set { this._depositToAccount = value; }
        }

        private FieldRefEntity _paymentMethod;

        [XmlElement(ElementName = "PaymentMethodRef")]
        public FieldRefEntity PaymentMethod
        {
            get { return this._paymentMethod; }
            set { this._paymentMethod = value; }
        }
    }
}
