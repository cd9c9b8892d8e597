namespace Dalteren.PRIVERIO
{
    using System.Xml.Serialization;

    /// <summary>
    /// purchase order expense item line
    /// </summary>
    public class PurchaseOrderFieldExpenseItemLine : FieldExpenseItemLine
    {

        /// <summary>
        /// Gets or sets item rate
        /// </summary>
        [XmlElement(ElementName = "Rate")]
        public string ProductRate { get; set; }

        /// <summary>
        /// Gets or sets item manufacturer part number
        /// </summary>
        [XmlElement(ElementName = "ManufacturerPartNumber")]
        public string ManufacturePartNo { get; set; }

        /// <summary>
        /// Gets or sets another item
        /// </summary>
        [XmlElement(ElementName = "Other1")]
        public string Other1 { get; set; }

        /// <summary>
        /// Gets or sets another item
        /// </summary>
        [XmlElement(ElementName = "Other2")]
        public string Other2 { get; set; }

    }
}
