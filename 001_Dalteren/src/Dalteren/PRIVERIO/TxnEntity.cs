/*
 * Holds the fields shared by every transaction type derived from it, such as StatementCharge,
 * TimeTracking and Transfer, so that XmlSerializer can read and write them as child elements of
 * each subclass's root element. Every value is kept as the raw text of its element, and the only
 * interpretation is IsOnDay, which parses TxnDate to compare calendar days. RequestId and
 * DefMacroId are excluded from serialization and live only on the object in memory.
 */
namespace Dalteren.PRIVERIO
{
    using System.Collections.Generic;

    /// <summary>
    /// The entity transaction base
    /// </summary>
    public class TxnEntity : QBEntity
    {
        private string timeCreatedField;
        private string timeModifiedField;
        private string txnIdField;
        /// <summary>
        /// Raw TxnDate text; no format is enforced when it is set, so a value that fails
        /// invariant-culture parsing makes IsOnDay return false rather than throw.
        /// </summary>
        private string txnDateField;
        private string spEditSequenceField;
        private string spEditSequenceField1;
        private string spRefNumberField;
        private string spTxnNumberField;
        private string requestIdField;
        private string defMacroIdField;

        /// <summary>
        /// Starts null; nothing in this class creates the list, so readers of CustomFields must
        /// allow for null.
        /// </summary>
        private List<CustomField> customFieldsField;

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "TimeCreated")]
        public string TimeCreated
        {
            get
            {
                return this.timeCreatedField;
            }
            set
            {
                this.timeCreatedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "TimeModified")]
        public string TimeModified
        {
            get
            {
                return this.timeModifiedField;
            }
            set
            {
                this.timeModifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "TxnID")]
        public string TxnID
        {
            get
            {
                return this.txnIdField;
            }
            set
            {
                this.txnIdField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "TxnDate")]
        public string TxnDate
        {
            get
            {
                return this.txnDateField;
            }
            set
            {
                this.txnDateField = value;
            }
        }

        /// <summary>
        /// True when TxnDate, read with the invariant culture, falls on the day of date; an
        /// unparseable TxnDate is no match.
        /// </summary>
        protected bool IsOnDay(System.DateTime date)
        {
            // Only the .Date parts are compared, so TxnDate text carrying a time of day such as
            // 14:30 still matches a date at midnight on the same day; TryParse with the invariant
            // culture accepts several layouts, not one fixed format.
            return System.DateTime.TryParse(TxnDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out System.DateTime ownDate) && ownDate.Date.Equals(date.Date);
        }

        /// <summary>
        /// Gets or sets the list id of the transaction
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ListID")]
        public string ListID
        {
            get
            {
                // ListID is backed by spEditSequenceField, while EditSequence uses
                // spEditSequenceField1; keep these pairings if either field is renamed.
                return this.spEditSequenceField;
            }
            set
            {
                this.spEditSequenceField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "EditSequence")]
        public string EditSequence
        {
            get
            {
                return this.spEditSequenceField1;
            }
            set
            {
                this.spEditSequenceField1 = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "RefNumber")]
        public string RefNumber
        {
            get
            {
                return this.spRefNumberField;
            }
            set
            {
                this.spRefNumberField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "TxnNumber")]
        public string TxnNumber
        {
            get
            {
                return this.spTxnNumberField;
            }
            set
            {
                this.spTxnNumberField = value;
            }
        }

        /// <summary>
        /// Ignored by XmlSerializer, so RequestId is neither written to nor read from XML and must
        /// be set in code after deserialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string RequestId
        {
            get
            {
                return this.requestIdField;
            }
            set
            {
                this.requestIdField = value;
            }
        }

        /// <summary>
        /// serialization wont serialize this field
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string DefMacroId
        {
            get
            {
                return this.defMacroIdField;
            }
            set
            {
                this.defMacroIdField = value;
            }
        }

        /// <summary>
        /// Gets or sets the custom fields of the transactions
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "DataExtRet")]
        public List<CustomField> CustomFields
        {
            // With XmlElementAttribute on the list, each CustomField maps to its own repeated
            // DataExtRet element directly inside the transaction, with no wrapping list element.
            get
            {
                return this.customFieldsField;
            }
            set
            {
                this.customFieldsField = value;
            }
        }
    }
}
