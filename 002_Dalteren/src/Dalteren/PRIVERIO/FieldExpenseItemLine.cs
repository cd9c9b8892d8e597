namespace Dalteren.PRIVERIO
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    ///     Expense Item Line
    /// </summary>
    public class FieldExpenseItemLine
    {
        /// <summary>
        ///     Gets or sets transcation line ID
        /// </summary>
        [XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID { get; set; }

        /// <summary>
        ///     Gets or sets item
        /// </summary>
        [XmlElement(ElementName = "ItemRef")]
        public FieldItem Item { get; set; }

        /// <summary>
        ///     Gets or sets item description
        /// </summary>
        [XmlElement(ElementName = "Desc")]
        public string Description { get; set; }

        /// <summary>
        ///     Gets or sets item quantity
        /// </summary>
        [XmlElement(ElementName = "Quantity")]
        public string Quantity { get; set; }

        /// <summary>
        ///     Gets or sets item Rate
        /// </summary>
        [XmlElement(ElementName = "Cost")]
        public string Rate { get; set; }

        /// <summary>
        ///     Gets or sets class type
        /// </summary>
        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity FieldClass { get; set; }

        /// <summary>
        ///     Gets or sets customer
        /// </summary>
        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer { get; set; }

        /// <summary>
        ///     Gets or sets amount
        /// </summary>
        [XmlElement(ElementName = "Amount")]
        public string Amount { get; set; }

        /// <summary>
        ///     Gets or sets sales tax code
        /// </summary>
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode { get; set; }

        /// <summary>
        ///     Gets or sets billable status
        /// </summary>
        [XmlElement(ElementName = "BillableStatus")]
        public string BillableStatus { get; set; }

        /// <summary>
        ///     Gets or sets service date
        /// </summary>
        [XmlElement(ElementName = "ServiceDate")]
        public string ServiceDate { get; set; }

        /// <summary>
        ///     Gets or sets inventory site
        /// </summary>
        [XmlElement(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite { get; set; }

        /// <summary>
        ///     Gets or sets inventory site location
        /// </summary>
        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation { get; set; }

        /// <summary>
        ///     Gets or sets link to transcation
        /// </summary>
        [XmlElement(ElementName = "LinkToTxn")]
        public LinkedTxn LinkToTxn { get; set; }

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
        ///     Gets or sets serial number
        /// </summary>
        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNo { get; set; }

        /// <summary>
        ///     Gets or sets lot number
        /// </summary>
        [XmlElement(ElementName = "LotNumber")]
        public string LotNo { get; set; }

        /// <summary>
        ///     Gets or sets unit of measurement
        /// </summary>
        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }
    }
}
