/*
 * Plain data holder for a bank statement transaction built on TxnEntity, with references to its
 * account, payee, currency and payment method plus text amounts and flags. It has no serialization
 * attributes of its own, so XmlSerializer uses each property name as the element name and the
 * class name as the root name if it is serialized directly. No member validates, converts or
 * cross-checks any value.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// BankStatement
    /// </summary>
    public class BankStatement : TxnEntity
    {
        /// <summary>
        /// These reference fields point to other records through FieldRefEntity rather than holding
        /// their data; bank account, payee, currency and payment method all use this form.
        /// </summary>
        private FieldRefEntity _bankAccount;
        private FieldRefEntity _payee;
        /// <summary>
        /// Amount is kept as raw text, so parsing, rounding and currency handling fall to the code
        /// that reads it.
        /// </summary>
        private string _amount;
        private string _description;
        private string _checknumber;
        private FieldRefEntity _currency;
        /// <summary>
        /// The exchange rate is text and is not tied to Currency here, so setting one neither
        /// checks nor changes the other.
        /// </summary>
        private string _exchangeRate;
        /// <summary>
        /// The printing flag is a string rather than a bool, so whatever text is supplied is kept
        /// unchanged.
        /// </summary>
        private string _isToBePrinted;
        /// <summary>
        /// A statement holds a single expense account line, unlike Bill, which holds lists of
        /// lines.
        /// </summary>
        private FieldExpenseAccountLine _expenseAccountLine;
        private EntityType _entityType;
        private FieldRefEntity _paymentMethod;

        /// <summary>
        /// Bank Account
        /// </summary>
        public FieldRefEntity BankAccount
        {
            get { return _bankAccount; }
            set { _bankAccount = value; }
        }

        /// <summary>
        /// Payee
        /// </summary>
        public FieldRefEntity Payee
        {
            get { return _payee; }
            set { _payee = value; }
        }

        /// <summary>
        /// Amount
        /// </summary>
        public string Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// CheckNumber
        /// </summary>
        public string CheckNumber
        {
            get { return _checknumber; }
            set { _checknumber = value; }
        }

        /// <summary>
        /// Currency
        /// </summary>
        public FieldRefEntity Currency
        {
            get { return _currency; }
            set { _currency = value; }
        }
        /// <summary>
        /// ExchangeRate
        /// </summary>
        public string ExchangeRate
        {
            get { return _exchangeRate; }
            set { _exchangeRate = value; }
        }

        /// <summary>
        /// IsToBePrinted
        /// </summary>
        public string IsToBePrinted
        {
            get { return _isToBePrinted; }
            set { _isToBePrinted = value; }
        }

        /// <summary>
        /// ExpenseAccountLine
        /// </summary>
        public FieldExpenseAccountLine ExpenseAccountLine
        {
            get { return _expenseAccountLine; }
            set { _expenseAccountLine = value; }
        }

        /// <summary>
        /// EntityType
        /// </summary>
        public EntityType EntityType
        {
            get { return _entityType; }
            set { _entityType = value; }
        }

        /// <summary>
        /// PaymentMethod
        /// </summary>
        public FieldRefEntity PaymentMethod
        {
            get { return _paymentMethod; }
            set { _paymentMethod = value; }
        }
    }
}
