/*
 * Holds one item-group line of a sales transaction for XmlSerializer. It is a shorter counterpart
 * to SalesLine, with a group reference, total, quantity and unit, each bound to a named XML
 * element and kept as raw text or a nested object.
 */
namespace Dalteren.PRIVERIO
{
    using System.Xml;
    using System.Xml.Serialization;
    using System.Collections.Generic;

    public class SalesGroupLine
    {
        private string txnLineId;
        private FieldItem group;
        private string desc;
        private string tAmt;
        private string qty;
        private string uOfM;
        private List<CustomField> customFields;

        [XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID
        {
            get { return txnLineId; }
            set { txnLineId = value; }
        }
        /// <summary>
        /// The Item property binds to ItemGroupRef, not ItemRef, so the same FieldItem type carries
        /// the group reference here.
        /// </summary>
        [XmlElement(ElementName = "ItemGroupRef")]
        public FieldItem Item
        {
            get { return group; }
            set { group = value; }
        }
        [XmlElement(ElementName = "Desc")]
        public string Description
        {
            get { return desc; }
            set { desc = value; }
        }
        [XmlElement(ElementName = "TotalAmount")]
        public string TotalAmount
        {
            get { return tAmt; }
            set { tAmt = value; }
        }
        [XmlElement(ElementName = "Quantity")]
        public string Quantity
        {
            get { return qty; }
            set { qty = value; }
        }
        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure
        {
            get { return uOfM; }
            set { uOfM = value; }
        }
        /// <summary>
        /// As in SalesLine, repeated DataExtRet siblings collect into this list, one CustomField
        /// per element, with no wrapper.
        /// </summary>
        [XmlElement(ElementName = "DataExtRet")]
        public List<CustomField> CustomFields
        {
            get { return customFields; }
            set { customFields = value; }
        }
    }
}
