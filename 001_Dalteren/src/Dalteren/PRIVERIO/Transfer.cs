namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// The transfer transaction
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TransferRet")]
    public class Transfer : TxnEntity
    {
        /// <summary>
        /// Both account references and both balances are kept exactly as read. Nothing in this
        /// class checks that the from and to accounts differ, or that the balances reflect Amount.
        /// </summary>
        private FieldRefEntity transferFromAccountField;
        /// <summary>
        /// The balance values are strings and are not recalculated from Amount.
        /// </summary>
        private string fromAccountBalanceField;
        private FieldRefEntity transferToAccountField;
        private string toAccountBalanceField;
        private FieldRefEntity classField;
        /// <summary>
        /// Amount is held as a string in the form returned by the XML, so it must be parsed before
        /// any arithmetic.
        /// </summary>
        private string amountField;
        private string memoField;

        /// <summary>
        /// Gets or sets the transfer from account of the transfer
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "TransferFromAccountRef")]
        public FieldRefEntity TransferFromAccount
        {
            get
            {
                return this.transferFromAccountField;
            }
            set
            {
                this.transferFromAccountField = value;
            }
        }

        /// <summary>
        /// Gets or sets the from account balance of the transfer
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "FromAccountBalance")]
        public string FromAccountBalance
        {
            get
            {
                return this.fromAccountBalanceField;
            }
            set
            {
                this.fromAccountBalanceField = value;
            }
        }

        /// <summary>
        /// Gets or sets the transfer to account
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "TransferToAccountRef")]
        public FieldRefEntity TransferToAccount
        {
            get
            {
                return this.transferToAccountField;
            }
            set
            {
                this.transferToAccountField = value;
            }
        }

        /// <summary>
        /// Gets or sets the to account balance of the transfer
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ToAccountBalance")]
        public string ToAccountBalance
        {
            get
            {
                return this.toAccountBalanceField;
            }
            set
            {
                this.toAccountBalanceField = value;
            }
        }

        /// <summary>
        /// Gets or sets the class of the transfer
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
        /// Gets or sets the amount of the transfer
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
        /// Gets or sets the memo of the transfer
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Memo")]
        public string Memo
        {
            get
            {
                return this.memoField;
            }
            set
            {
                this.memoField = value;
            }
        }
    }
}
