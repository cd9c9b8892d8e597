namespace Dalteren.PRIVERIO
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    ///     Expense account line
    /// </summary>
    public class FieldExpenseAccountLine
    {
        /// <summary>
        ///     Gets or sets transcation line ID
        /// </summary>
        [XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID { get; set; }

        /// <summary>
        ///     Gets or sets account
        /// </summary>
        [XmlElement(ElementName = "AccountRef")]
        public FieldRefEntity ExpenseAccount { get; set; }

        /// <summary>
        ///     Gets or sets amount
        /// </summary>
        [XmlElement(ElementName = "Amount")]
        public string Amount { get; set; }

        /// <summary>
        ///     Gets or sets memo
        /// </summary>
        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }

        /// <summary>
        ///     Gets or sets customer
        /// </summary>
        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer { get; set; }

        /// <summary>
        ///     Gets or sets class
        /// </summary>
        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }

        /// <summary>
        ///     Gets or sets billable status
        /// </summary>
        [XmlElement(ElementName = "BillableStatus")]
        public string BillableStatus { get; set; }

        /// <summary>
        ///     Gets or sets sales rep
        /// </summary>
        [XmlElement(ElementName = "SalesRepRef")]
        public FieldRefEntity SalesRep { get; set; }

        /// <summary>
        ///     Gets or sets custom data
        /// </summary>
        [XmlElement(ElementName = "DataExtRet")]
        public List<CustomField> CustomFields { get; set; }

        /// <summary>
        ///     Gets or sets sales tax code
        /// </summary>
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode { get; set; }


    }
}
