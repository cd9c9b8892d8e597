using System;
using System.Diagnostics;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Class to hold a check related details
    /// </summary>
    [Serializable]
    public class CheckEntity : PurchaseLineEntity, ICloneable
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public CheckEntity()
            : base()
        {
            // CustomFields is assigned here after the base constructor has run, so every new check
            // starts with its own empty custom fields holder instead of relying on whatever the
            // base class set.
            CustomFields = new CustomFieldsEntity();
        }

        /// <summary>
        /// Bank account name to wich check is related 
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _BankAccount;

        /// <summary>
        /// Bank account name to wich check is related 
        /// </summary>
        public string BankAccount
        {
            // The value is stored and returned as raw text with no trimming or validation; an
            // unset account reads back as null, not an empty string.
            get { return this._BankAccount; }
            set { this._BankAccount = value; }
        }

        /// <summary>
        /// Payee name
        /// Key | ListValue | 
        /// M   | String(31) | Vendor.FirstName
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Payee;

        /// <summary>
        /// Payee name
        /// Key | ListValue | 
        /// M   | String(31) | Vendor.FirstName
        /// </summary>
        public string Payee
        {
            // The String(31) limit in the doc comment is not enforced here, so a longer payee name
            // is kept whole and any length check must happen where the record is written out.
            get { return this._Payee; }
            set { this._Payee = value; }
        }

        /// <summary>
        /// Payee bank account number
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _PayeeAccountNumber;

        /// <summary>
        /// Payee bank account number
        /// </summary>
        public string PayeeAccountNumber
        {
            get { return this._PayeeAccountNumber; }
            set { this._PayeeAccountNumber = value; }
        }

        /// <summary>
        /// Check transaction date
        /// Key | DateType | 
        /// M   | DateTime   | The date of a financial transaction
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _TxnDate;

        /// <summary>
        /// Transaction date
        /// Key | DateType | 
        /// M   | DateTime   | The date of a financial transaction
        /// </summary>
        public string TxnDate
        {
            // The date is kept as text, so no parsing happens on assignment; a malformed or empty
            // date is only caught by whatever code later converts it to a DateTime.
            get { return this._TxnDate; }
            set { this._TxnDate = value; }
        }

        /// <summary>
        /// Check amount  
        /// Key | AmountType | 
        /// M   | decimal    | Can represent money (the most common use) 
        /// or some other unit of measure
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _TxnTotalAmount;

        /// <summary>
        /// Check amount  
        /// Key | AmountType | 
        /// M   | decimal    | Can represent money (the most common use) 
        /// or some other unit of measure
        /// </summary>
        public string TxnTotalAmount
        {
            // The total is held as a string even though the doc comment calls it decimal, so
            // formatting such as "1,250.00" or "1250.5" is preserved exactly as imported and must
            // be parsed by the consumer.
            get { return this._TxnTotalAmount; }
            set { this._TxnTotalAmount = value; }
        }

        /// <summary>
        /// Check bank account currency
        /// Key | CurrencyType | 
        /// M   | String(7)   | A monetary unit used by governments and central 
        /// banks (e.g. USD)
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Currency;

        /// <summary>
        /// Check bank account currency
        /// Key | CurrencyType | 
        /// M   | String(7)   | A monetary unit used by governments and central 
        /// banks (e.g. USD)
        /// </summary>
        public string Currency
        {
            // The String(7) limit is not checked here; an empty or null currency is kept as given.
            get { return this._Currency; }
            set { this._Currency = value; }
        }

        /// <summary>
        /// Check exchange rate to bank account currency
        /// Key | RateType 
        /// M   | decimal    
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _ExchangeRate;

        /// <summary>
        /// Check exchange rate to bank account currency
        /// Key | RateType 
        /// M   | decimal    
        /// </summary>
        public string ExchangeRate
        {
            // The rate is text like the amounts, so it is never validated here. If a consumer
            // computes a home amount from it, a zero, empty or unparsable rate is that consumer's
            // case to handle.
            get { return this._ExchangeRate; }
            set { this._ExchangeRate = value; }
        }

        /// <summary>
        /// Amount in home currency
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _AmountInHomeCurrency;

        /// <summary>
        /// Amount in home currency
        /// </summary>
        public string AmountInHomeCurrency
        {
            // This value is stored independently and is never derived from TxnTotalAmount and
            // ExchangeRate inside this class, so the three can disagree unless the caller keeps
            // them consistent.
            get { return this._AmountInHomeCurrency; }
            set { this._AmountInHomeCurrency = value; }
        }

        /// <summary>
        /// Check memo
        /// Key | String Type 
        /// M   | String(4095)  
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Memo;

        /// <summary>
        /// Check memo
        /// Key | String Type 
        /// M   | String(4095)  
        /// </summary>
        public string Memo
        {
            // The String(4095) limit in the doc comment is not enforced on assignment.
            get { return this._Memo; }
            set { this._Memo = value; }
        }

        /// <summary>
        /// Indicates if check is to be printed
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _IsToBePrinted;

        /// <summary>
        /// Indicates if check is to be printed
        /// </summary>
        public string IsToBePrinted
        {
            // The flag is a string rather than a bool, so values such as "true", "Y" or an empty
            // string all pass through unchanged, and interpretation is left to the reader of the
            // record.
            get { return this._IsToBePrinted; }
            set { this._IsToBePrinted = value; }
        }

        /// <summary>
        /// Payee check address line 1
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _AddressLine1;

        /// <summary>
        /// Payee check address line 1
        /// </summary>
        public string AddressLine1
        {
            get { return this._AddressLine1; }
            set { this._AddressLine1 = value; }
        } 

        /// <summary>
        /// Payee check address line 2
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _AddressLine2;

        /// <summary>
        /// Payee check address line 2
        /// </summary>
        public string AddressLine2
        {
            get { return this._AddressLine2; }
            set { this._AddressLine2 = value; }
        } 

        /// <summary>
        /// Payee check address line 3
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _AddressLine3;

        /// <summary>
        /// Payee check address line 3
        /// </summary>
        public string AddressLine3
        {
            get { return this._AddressLine3; }
            set { this._AddressLine3 = value; }
        } 

        /// <summary>
        /// Payee check address block line 1
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _AddressBlockLine1;

        /// <summary>
        /// Payee check address block line 1
        /// </summary>
        public string AddressBlockLine1
        {
            get { return this._AddressBlockLine1; }
            set { this._AddressBlockLine1 = value; }
        } 

        /// <summary>
        /// Payee check address block line 2
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _AddressBlockLine2;

        /// <summary>
        /// Payee check address block line 2
        /// </summary>
        public string AddressBlockLine2
        {
            get { return this._AddressBlockLine2; }
            set { this._AddressBlockLine2 = value; }
        } 

        /// <summary>
        /// Payee check address block line 3
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _AddressBlockLine3;

        /// <summary>
        /// Payee check address block line 3
        /// </summary>
        public string AddressBlockLine3
        {
            get { return this._AddressBlockLine3; }
            set { this._AddressBlockLine3 = value; }
        } 

        /// <summary>
        /// Payee bank account city
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _AddressCity;

        /// <summary>
        /// Payee bank account city
        /// </summary>
        public string AddressCity
        {
            get { return this._AddressCity; }
            set { this._AddressCity = value; }
        } 

        /// <summary>
        /// Payee bank account state.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _AddressState;

        /// <summary>
        /// Payee bank account state.
        /// </summary>
        public string AddressState
        {
            get { return this._AddressState; }
            set { this._AddressState = value; }
        } 

        /// <summary>
        /// Payee bank account country
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _AddressCountry;

        /// <summary>
        /// Payee bank account country
        /// </summary>
        public string AddressCountry
        {
            get { return this._AddressCountry; }
            set { this._AddressCountry = value; }
        } 

        /// <summary>
        /// Payee bank account postal code
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _AddressPostalCode;

        /// <summary>
        /// Payee bank account postal code
        /// </summary>
        public string AddressPostalCode
        {
            get { return this._AddressPostalCode; }
            set { this._AddressPostalCode = value; }
        } 

        /// <summary>
        /// Returns a new object that is a copy of the current instance
        /// </summary>
        /// <returns>A new object that is a copy of the current instance.</returns>
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy. The string fields are immutable and can be
            // shared safely, but CustomFields and any reference fields from the base class end up
            // shared between the original and the copy, so changing one copy's custom fields
            // changes the other's too.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Get entity type
        /// </summary>
        /// <returns>entity type</returns>
        public override EntityType GetEntityType()
        {
            // Callers use this to tell a check apart from other purchase lines. Returning a
            // different kind would route the record to the wrong handling.
            return EntityType.Check;
        }
    }
}
