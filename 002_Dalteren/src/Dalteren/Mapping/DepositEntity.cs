/*
 * Holds one deposit record as a set of text fields plus a CustomFieldsEntity, with no parsing,
 * checking or calculation of any value. Callers fill it through the properties and may copy it
 * with Clone. Code that holds it only as a PRIVERIOEntity can call GetEntityType to learn it is a
 * deposit. ExpenseEntity follows the same pattern for expenses.
 */
namespace Dalteren.Mapping
{
    #region Using Directives

    using System;
    using System.Diagnostics;

    #endregion

    /// <summary>
    /// Serializable so the record can be copied as a whole; CustomFieldsEntity and the PRIVERIOEntity
    /// base must be serializable too, and a new field of a non-serializable type breaks this.
    /// </summary>
    [Serializable]
    public class DepositEntity : PRIVERIOEntity, ICloneable
    {
        #region Member Variables

        #region StateDebuggerVariables

        /// <summary>
        /// Every backing field is hidden from the debugger so that the variables window shows each
        /// value once, through its public property, rather than twice.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _DepositToAccount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _TxnDate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Memo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _DepositTotal;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Amount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Currency;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _ExchangeRate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _DepositTotalInHomeCurrency;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _PaymentTxnID;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _DepositFromAccount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _ReceivedFrom;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _LineMemo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _TxnClass;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _CheckNumber;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _CashBackAccount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _CashBackAmount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _CashBackMemo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _PaymentMethod;

        /// <summary>
        /// This is the only field that refers to a mutable object rather than a string, which
        /// matters for Clone: Clone copies the reference, not the object.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CustomFieldsEntity _CustomFields;
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Gives each new deposit its own empty CustomFieldsEntity so callers can read or fill
        /// CustomFields without a null check; the setter can still replace it with null later.
        /// </summary>
        public DepositEntity()
        {
            this.CustomFields = new CustomFieldsEntity();
        }

        #endregion

        public string DepositToAccount
        {
            get { return this._DepositToAccount; }

            set { this._DepositToAccount = value; }
        }

        public string TxnDate
        {
            get { return this._TxnDate; }

            set { this._TxnDate = value; }
        }

        public string Memo
        {
            get { return this._Memo; }

            set { this._Memo = value; }
        }

        /// <summary>
        /// Amounts, rates and dates are stored as plain strings, so any text is accepted, including
        /// null or an empty string. Checking format or numbers is left to whoever reads or writes
        /// them.
        /// </summary>
        public string DepositTotal
        {
            get { return this._DepositTotal; }

            set { this._DepositTotal = value; }
        }

        public string Amount
        {
            get { return this._Amount; }

            set { this._Amount = value; }
        }

        public string Currency
        {
            get { return this._Currency; }

            set { this._Currency = value; }
        }

        public string ExchangeRate
        {
            get { return this._ExchangeRate; }

            set { this._ExchangeRate = value; }
        }

        /// <summary>
        /// Nothing here derives this value from DepositTotal and ExchangeRate, so callers must keep
        /// the three consistent themselves when they change one.
        /// </summary>
        public string DepositTotalInHomeCurrency
        {
            get { return this._DepositTotalInHomeCurrency; }

            set { this._DepositTotalInHomeCurrency = value; }
        }

        public string PaymentTxnID
        {
            get { return this._PaymentTxnID; }

            set { this._PaymentTxnID = value; }
        }

        public string DepositFromAccount
        {
            get { return this._DepositFromAccount; }

            set { this._DepositFromAccount = value; }
        }

        public string ReceivedFrom
        {
            get { return this._ReceivedFrom; }

            set { this._ReceivedFrom = value; }
        }

        public string LineMemo
        {
            get { return this._LineMemo; }

            set { this._LineMemo = value; }
        }

        public string TxnClass
        {
            get { return this._TxnClass; }

            set { this._TxnClass = value; }
        }

        public string CheckNumber
        {
            get { return this._CheckNumber; }

            set { this._CheckNumber = value; }
        }

        public string CashBackAccount
        {
            get { return this._CashBackAccount; }

            set { this._CashBackAccount = value; }
        }

        public string CashBackAmount
        {
            get { return this._CashBackAmount; }

            set { this._CashBackAmount = value; }
        }

        public string CashBackMemo
        {
            get { return this._CashBackMemo; }

            set { this._CashBackMemo = value; }
        }

        public string PaymentMethod
        {
            get { return this._PaymentMethod; }

            set { this._PaymentMethod = value; }
        }

        public CustomFieldsEntity CustomFields
        {
            get { return this._CustomFields; }

            set { this._CustomFields = value; }
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. The copy and the original share one
        /// CustomFieldsEntity, while their string fields stay independent because setting one
        /// replaces the reference. For example, after b = (DepositEntity)a.Clone(), setting b.Memo
        /// leaves a.Memo as it was, but changing data inside b.CustomFields shows up in
        /// a.CustomFields too; assign b.CustomFields a new object to separate them.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Lets code holding a PRIVERIOEntity tell this deposit apart from an expense.
        /// </summary>
        public override Dalteren.PRIVERIO.EntityType GetEntityType()
        {
            return PRIVERIO.EntityType.Deposit;
        }
    }
}
