/*
 * Maps an AccountRet XML element onto an account object through XmlSerializer attributes, with
 * nested tax line, currency and sales tax code elements read into their own field types.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("AccountRet")]
    public class Account : ListEntity
    {
        [XmlElement(ElementName = "AccountType")]
        public string AccountType { get; set; }

        [XmlElement(ElementName = "SpecialAccountType")]
        public string SpecialAccountType { get; set; }

        [XmlElement(ElementName = "AccountNumber")]
        public string AccountNumber { get; set; }

        [XmlElement(ElementName = "BankNumber")]
        public string BankNumber { get; set; }

        [XmlElement(ElementName = "Desc")]
        public string Description { get; set; }

        /// <summary>
        /// Balance keeps the raw element text without parsing it as a number, so a malformed amount
        /// still deserializes.
        /// </summary>
        [XmlElement(ElementName = "Balance")]
        public string Balance { get; set; }

        /// <summary>
        /// XmlIgnore keeps these three properties out of XML reading and writing, so only code can
        /// fill them.
        /// </summary>
        [XmlIgnore]
        public string OpenBalance { get; set; }

        [XmlIgnore]
        public string OpenBalanceDate { get; set; }

        [XmlIgnore]
        public string TaxLineID { get; set; }

        [XmlElement(ElementName = "TaxLineInfoRet")]
        public FieldTaxLine TaxLine { get; set; }

        [XmlElement(ElementName = "TotalBalance")]
        public string TotalBalance { get; set; }


        /// <summary>
        /// Holds a reference read from the CurrencyRef child element rather than a full currency
        /// record.
        /// </summary>
        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency { get; set; }
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode { get; set; }

    }
}
