namespace Dalteren.PRIVERIO
{
    using System;

    /// <summary>
    /// The statement charge transaction
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("ChargeRet")]
    public class StatementCharge : TxnEntity
    {
        /// <summary>
        /// The Equals method dereferences Customer, so this reference must be populated before a
        /// same-day comparison is made.
        /// </summary>
        private FieldRefEntity customerField;
        private FieldRefEntity itemField;
        private FieldRefEntity inventorySiteField;
        private FieldRefEntity inventorySiteLocationField;
        /// <summary>
        /// Numeric and date values are held as strings exactly as they appear in the XML, so any
        /// arithmetic or date comparison needs an explicit parse, as Equals does for TxnDate.
        /// </summary>
        private string rateField;
        private string quantityField;
        private string unitOfMeasureField;
        private string optionForPriceRuleConflictField;
        private string amountField;
        private string balanceRemainingField;
        private string descriptionField;
        private FieldRefEntity aRAccountField;
        private FieldRefEntity classField;
        private string billedDateField;
        private string dueDateField;
        /// <summary>
        /// Because XmlElementAttribute is placed on a list, each LinkedTxn element appears directly
        /// under ChargeRet with no wrapping element.
        /// </summary>
        private System.Collections.Generic.List<LinkedTxn> txnLineDetailsField;

        /// <summary>
        /// Gets or sets the customer the charge is billed to.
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
        /// Gets or sets the item of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ItemRef")]
        public FieldRefEntity Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        /// <summary>
        /// Gets or sets the inventory site of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite
        {
            get
            {
                return this.inventorySiteField;
            }
            set
            {
                this.inventorySiteField = value;
            }
        }

        /// <summary>
        /// Gets or sets the inventory site location of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation
        {
            get
            {
                return this.inventorySiteLocationField;
            }
            set
            {
                this.inventorySiteLocationField = value;
            }
        }

        /// <summary>
        /// Gets or sets the rate of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Rate")]
        public string Rate
        {
            get
            {
                return this.rateField;
            }
            set
            {
                this.rateField = value;
            }
        }

        /// <summary>
        /// Gets or sets the quantity of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Quantity")]
        public string Quantity
        {
            get
            {
                return this.quantityField;
            }
            set
            {
                this.quantityField = value;
            }
        }

        /// <summary>
        /// Gets or sets the unit of measure of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure
        {
            get
            {
                return this.unitOfMeasureField;
            }
            set
            {
                this.unitOfMeasureField = value;
            }
        }

        /// <summary>
        /// Gets or sets the option for price rule conflict of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "OptionForPriceRuleConflict")]
        public string OptionForPriceRuleConflict
        {
            get
            {
                return this.optionForPriceRuleConflictField;
            }
            set
            {
                this.optionForPriceRuleConflictField = value;
            }
        }

        /// <summary>
        /// Gets or sets the amount of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Amount")]
        public string Amount
        {
            get
            {
                return this.amountField;
            }
            set
            {
                this.amountField = value;
            }
        }

        /// <summary>
        /// Gets or sets the balance remaining of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "BalanceRemaining")]
        public string BalanceRemaining
        {
            get
            {
                return this.balanceRemainingField;
            }
            set
            {
                this.balanceRemainingField = value;
            }
        }

        /// <summary>
        /// Gets or sets the description of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Desc")]
        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        /// <summary>
        /// Gets or sets the AR account of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ARAccountRef")]
        public FieldRefEntity ARAccount
        {
            get
            {
                return this.aRAccountField;
            }
            set
            {
                this.aRAccountField = value;
            }
        }

        /// <summary>
        /// Gets or sets the class of the charge.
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
        /// Gets or sets the billed date of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "BilledDate")]
        public string BilledDate
        {
            get
            {
                return this.billedDateField;
            }
            set
            {
                this.billedDateField = value;
            }
        }

        /// <summary>
        /// Gets or sets the due date of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "DueDate")]
        public string DueDate
        {
            get
            {
                return this.dueDateField;
            }
            set
            {
                this.dueDateField = value;
            }
        }

        /// <summary>
        /// Gets or sets the linked transactions of the charge.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "LinkedTxn")]
        public System.Collections.Generic.List<LinkedTxn> LinkedTxns
        {
            get
            {
                return this.txnLineDetailsField;
            }
            set
            {
                this.txnLineDetailsField = value;
            }
        }

        /// <summary>
        /// Determines whether both charges are same
        /// </summary>
        /// <param name="customer">The customer the charge is billed to</param>
        /// <param name="txnStrDate">The transaction date of the charge</param>
        /// <param name="dateFormat">The date format of the txn date</param>
        /// <returns>If customer and txn date are equal return true else false</returns>
        public bool Equals(string customer, string txnStrDate, string dateFormat)
        {
            // This is an overload with three string parameters; it does not override
            // object.Equals, so collections and hashing still use reference equality.
            DateTime txnDate;
            DateTime currentTxnDate;

            // The caller's date is parsed strictly against dateFormat, using the current culture
            // because the provider is null. This record's own TxnDate is parsed leniently with the
            // invariant culture, so the two strings may be written differently. For example,
            // "03/15/2012" with "MM/dd/yyyy" matches a TxnDate of "2012-03-15".
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out txnDate)
                && DateTime.TryParse(this.TxnDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out currentTxnDate)
                && (currentTxnDate.Date.Equals(txnDate.Date))
                && (this.Customer.FullName == customer))
            {
                return true;
            }

            return false;
        }
    }
}
