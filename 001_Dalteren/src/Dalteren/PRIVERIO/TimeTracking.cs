namespace Dalteren.PRIVERIO
{
    using System;

    /// <summary>
    /// The time tracking transaction
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TimeTrackingRet")]
    public class TimeTracking : TxnEntity
    {

        /// <summary>
        /// This field backs Entity, which maps to EntityRef. Equals compares its FullName.
        /// </summary>
        private FieldRefEntity employerField;
        private FieldRefEntity customerField;
        private FieldRefEntity itemServiceField;
        /// <summary>
        /// Duration is kept as the raw XML text; nothing here parses it into a time span.
        /// </summary>
        private string durationField;
        private FieldRefEntity classField;
        private FieldRefEntity payrollItemWageField;
        private string notesField;
        private string billableStatusField;
        /// <summary>
        /// These flags are stored as text, so any test against them must compare strings rather
        /// than booleans.
        /// </summary>
        private string isBillableField;
        private string isBilledField;


        /// <summary>
        /// Gets or sets the employer assigned to the time tracking
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "EntityRef")]
        public FieldRefEntity Entity
        {
            get
            {
                return this.employerField;
            }
            set
            {
                this.employerField = value;
            }
        }

        /// <summary>
        /// Gets or sets the customer assigned to the time tracking
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "CustomerRef")]
        public FieldRefEntity Customer
        {
            get
            {
                return this.customerField;
            }
            set
            {
                this.customerField = value;
            }
        }

        /// <summary>
        /// Gets or sets the Item Service assigned to the time tracking
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ItemServiceRef")]
        public FieldRefEntity ItemService
        {
            get
            {
                return this.itemServiceField;
            }
            set
            {
                this.itemServiceField = value;
            }
        }

        /// <summary>
        /// Gets or sets the Duration assigned to the time tracking
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Duration")]
        public string Duration
        {
            get
            {
                return this.durationField;
            }
            set
            {
                this.durationField = value;
            }
        }

        /// <summary>
        /// Gets or sets the Class assigned to the time tracking
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ClassRef")]
        public FieldRefEntity Class
        {
            get
            {
                return this.classField;
            }
            set
            {
                this.classField = value;
            }
        }

        /// <summary>
        /// Gets or sets the Payroll Item Wage assigned to the time tracking
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "PayrollItemWageRef")]
        public FieldRefEntity PayrollItemWage
        {
            get
            {
                return this.payrollItemWageField;
            }
            set
            {
                this.payrollItemWageField = value;
            }
        }

        /// <summary>
        /// Gets or sets the notes assigned to the time tracking
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Notes")]
        public string Notes
        {
            get
            {
                return this.notesField;
            }
            set
            {
                this.notesField = value;
            }
        }

        /// <summary>
        /// Gets or sets the Status assigned to the time tracking
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "BillableStatus")]
        public string BillableStatus
        {
            get
            {
                return this.billableStatusField;
            }
            set
            {
                this.billableStatusField = value;
            }
        }

        /// <summary>
        /// Gets or sets the status is billable of the time tracking
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "IsBillable")]
        public string IsBillable
        {
            get
            {
                return this.isBillableField;
            }
            set
            {
                this.isBillableField = value;
            }
        }

        /// <summary>
        /// Gets or sets the status if billed of the time tracking
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "IsBilled")]
        public string IsBilled
        {
            get
            {
                return this.isBilledField;
            }
            set
            {
                this.isBilledField = value;
            }
        }

        /// <summary>
        /// Determines if time tracking is equal base on entity and txn date
        /// </summary>
        /// <param name="entity">The employer of the time tracking</param>
        /// <param name="txnStrDate">The transaction date of the time tracking</param>
        /// <param name="dateFormat">The date format of the txn date</param>
        /// <returns>If employer and txn date are equal return true else false</returns>
        public bool Equals(string entity, string txnStrDate, string dateFormat)
        {
            // This overload takes three string parameters and does not override object.Equals.
            DateTime txnDate;
            DateTime currentTxnDate;

            // The caller's date is parsed strictly with dateFormat in the current culture, while
            // TxnDate is parsed leniently with the invariant culture. If either parse fails, the
            // method returns false without examining Entity.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out txnDate)
                && DateTime.TryParse(this.TxnDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out currentTxnDate)
                && (currentTxnDate.Date.Equals(txnDate.Date))
                && (this.Entity.FullName == entity))
            {
                return true;
            }

            return false;
        }
    }
}
