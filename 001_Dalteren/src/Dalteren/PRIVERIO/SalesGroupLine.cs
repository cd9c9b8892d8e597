using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Grouped sales line; numeric fields stay strings so the XML text round-trips unchanged.
    /// </summary>
    public class SalesGroupLine
    {
        /// <summary>
        /// Set the line ID of the invoice line to associate the service usage with.
        /// </summary>
        [XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID { get; set; }

        /// <summary>
        /// Set the group item to be used as a group on an invoice.
        /// </summary>
        [XmlElement(ElementName = "ItemGroupRef")]
        public FieldItem Item { get; set; }

        /// <summary>
        /// Description of the line.
        /// </summary>
        [XmlElement(ElementName = "Desc")]
        public string Description { get; set; }

        /// <summary>
        /// Aggregate amount to be entered as part of the group on the line sale using the time.
        /// </summary>
        [XmlElement(ElementName = "TotalAmount")]
        public string TotalAmount { get; set; }

        /// <summary>
        /// Number of items in the group on the invoice line where the group items are entered as associated with the time.
        /// </summary>
        [XmlElement(ElementName = "Quantity")]
        public string Quantity { get; set; }

        /// <summary>
        /// Text for the unit of measure of the item in the group on the invoice line where the group items
        /// are entered as associated with the time.
        /// </summary>
        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }

        /// <summary>
        /// Custom fields created in QuickBooks to track and categorize customer activity.
        /// </summary>
        [XmlElement(ElementName = "DataExtRet")]
        public List<CustomField> CustomFields { get; set; }
    }
}
