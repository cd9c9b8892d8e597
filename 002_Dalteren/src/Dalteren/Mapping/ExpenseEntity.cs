/*
 * Holds one expense record as text fields and a CustomFieldsEntity, storing what callers set
 * without parsing, validating or computing any value. It mirrors DepositEntity: the constructor
 * supplies empty custom fields, Clone gives a shallow copy, and GetEntityType reports an expense
 * to code that only sees a PRIVERIOEntity. Unlike the deposit, it carries payee, reference number,
 * employee, class and paid-status fields.
 */
namespace Dalteren.Mapping
{
    #region Using Directives

    using System;
    using System.Diagnostics;

    #endregion

    /// <summary>
    /// Serializable so the record can be copied as a whole, which also requires CustomFieldsEntity
    /// and the PRIVERIOEntity base to be serializable; adding a field of a non-serializable type breaks
    /// serialization.
    /// </summary>
    [Serializable]
    public class ExpenseEntity : PRIVERIOEntity, ICloneable
    {
        #region Member Variables

        #region StateDebuggerVariables

        /// <summary>
        /// Backing fields are hidden from the debugger so each value appears only once, under its
        /// property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Account;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Payee;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _TxnDate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _RefNumber;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _ExpenseTotal;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Amount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Currency;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _ExchangeRate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _ExpenseTotalInHomeCurrency;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Memo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _PaymentTxnID;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _PayeeType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Employee;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Class;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _IsPaid;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _CashBackAccount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _CashBackAmount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _CashBackMemo;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _PaymentMethod;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CustomFieldsEntity _CustomFields;
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Starts every new expense with its own empty CustomFieldsEntity, so CustomFields is not
        /// null until a caller sets it to null.
        /// </summary>
        public ExpenseEntity()
        {
            this.CustomFields = new CustomFieldsEntity();
        }

        #endregion

        /// <summary>
        /// The property is named AccountName but its backing field is _Account. Keep both in mind
        /// when renaming either, since field-based serialization records the field name.
        /// </summary>
        public string AccountName
        {
            get { return this._Account; }

            set { this._Account = value; }
        } 
        
        public string Payee
        {
            get { return this._Payee; }

            set { this._Payee = value; }
        }

        public string TxnDate
        {
            get { return this._TxnDate; }

            set { this._TxnDate = value; }
        }

        public string RefNumber
        {
            get { return this._RefNumber; }

            set { this._RefNumber = value; }
        }

        /// <summary>
        /// Totals, amounts and the exchange rate are strings, so any text is accepted as is.
        /// Nothing here keeps ExpenseTotalInHomeCurrency in line with ExpenseTotal and
        /// ExchangeRate.
        /// </summary>
        public string ExpenseTotal
        {
            get { return this._ExpenseTotal; }

            set { this._ExpenseTotal = value; }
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

        public string ExpenseTotalInHomeCurrency
        {
            get { return this._ExpenseTotalInHomeCurrency; }

            set { this._ExpenseTotalInHomeCurrency = value; }
        }

        public string Memo
        {
            get { return this._Memo; }

            set { this._Memo = value; }
        }

        public string PaymentTxnID
        {
            get { return this._PaymentTxnID; }

            set { this._PaymentTxnID = value; }
        }

        public string PayeeType
        {
            get { return this._PayeeType; }

            set { this._PayeeType = value; }
        }

        public string Employee
        {
            get { return this._Employee; }

            set { this._Employee = value; }
        }

        public string Class
        {
            get { return this._Class; }

            set { this._Class = value; }
        }

        /// <summary>
        /// Paid status is kept as text rather than a bool, so callers decide which strings count as
        /// paid and must handle null and empty values.
        /// </summary>
        public string IsPaid
        {
            get { return this._IsPaid; }

            set { this._IsPaid = value; }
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

        /// <summary>
        /// An expense and its clones share this object, because Clone copies only the reference.
        /// Replace it with a new CustomFieldsEntity to give a copy its own custom fields.
        /// </summary>
        public CustomFieldsEntity CustomFields
        {
            get { return this._CustomFields; }

            set { this._CustomFields = value; }
        }

        /// <summary>
        /// MemberwiseClone copies each field's value, so the clone and the original hold the same
        /// CustomFieldsEntity object. Their strings still behave independently afterwards, because
        /// setting one replaces the reference. For example, if e2 = (ExpenseEntity)e1.Clone() and
        /// e2.Payee is then set, e1.Payee keeps its old value, whereas a change made inside
        /// e2.CustomFields is visible through e1.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        
        /// <summary>
        /// Tells callers this record is an expense, so code working on PRIVERIOEntity can tell it apart
        /// from a deposit.
        /// </summary>
        public override Dalteren.PRIVERIO.EntityType GetEntityType()
        {
            return PRIVERIO.EntityType.Expense;
        }
    }
}
