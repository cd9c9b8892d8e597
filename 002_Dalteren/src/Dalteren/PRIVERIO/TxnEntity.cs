/*
 * Holds the fields shared by the transaction records read from XML: time stamps, IDs, edit
 * sequence, reference numbers, the transaction date and custom data extensions. It also keeps two
 * values that exist only in memory. Subclasses add their own elements and can test the date with
 * IsOnDay.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class TxnEntity : QBEntity
    {
        [XmlElement(ElementName = "TimeCreated")]
        public string TimeCreated { get; set; }

        [XmlElement(ElementName = "TimeModified")]
        public string TimeModified { get; set; }

        [XmlElement(ElementName = "TxnID")]
        public string TxnID { get; set; }

        [XmlElement(ElementName = "TxnDate")]
        public string TxnDate { get; set; }

        /// <summary>
        /// True when TxnDate, read with the invariant culture, falls on the day of date; an
        /// unparseable TxnDate is no match.
        /// </summary>
        protected bool IsOnDay(System.DateTime date)
        {
            // The && short-circuits, so ownDate is compared only after a successful parse, and
            // only the date parts are compared.
            return System.DateTime.TryParse(TxnDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out System.DateTime ownDate) && ownDate.Date.Equals(date.Date);
        }

        [XmlElement(ElementName = "ListID")]
        public string ListID { get; set; }

        [XmlElement(ElementName = "EditSequence")]
        public string EditSequence { get; set; }

        [XmlElement(ElementName = "RefNumber")]
        public string RefNumber { get; set; }

        [XmlElement(ElementName = "TxnNumber")]
        public string TxnNumber { get; set; }

        /// <summary>
        /// XmlIgnore keeps RequestId and DefMacroId out of the XML in both directions, so code must
        /// set them.
        /// </summary>
        [XmlIgnore]
        public string RequestId { get; set; }

        [XmlIgnore]
        public string DefMacroId { get; set; }

        /// <summary>
        /// Each repeated DataExtRet element becomes one entry in this list, with no wrapper
        /// element.
        /// </summary>
        [XmlElement(ElementName = "DataExtRet")]
        public List<CustomField> CustomFields { get; set; }
    }
}
