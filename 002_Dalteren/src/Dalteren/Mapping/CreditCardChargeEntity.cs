using System;
using System.Diagnostics;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Class to hold a credit card charge related details
    /// </summary>
    [Serializable]
    public class CreditCardChargeEntity : PurchaseLineEntity, ICloneable
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        public CreditCardChargeEntity()
            : base()
        {
            // CustomFields is assigned after the base constructor has run, so every new charge
            // starts with its own empty custom fields holder.
            CustomFields = new CustomFieldsEntity();
        }

        /// <summary>
        /// Credit card account to wich charge is related 
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _CreditCardAccount;

        /// <summary>
        /// Credit card account to wich charge is related 
        /// </summary>
        public string CreditCardAccount
        {
            // The account is stored as raw text, and an unset value reads back as null.
            get { return this._CreditCardAccount; }
            set { this._CreditCardAccount = value; }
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
            // As with checks, the String(31) limit is documentation only and is not enforced on
            // assignment.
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
        /// Charge transaction date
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
            // The date stays as unparsed text; invalid values surface only where a consumer
            // converts it.
            get { return this._TxnDate; }
            set { this._TxnDate = value; }
        }

        /// <summary>
        /// Credit card charge amount  
        /// Key | AmountType | 
        /// M   | decimal    | Can represent money (the most common use) 
        /// or some other unit of measure
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _TxnAmount;

        /// <summary>
        /// Credit card charge amount  
        /// Key | AmountType | 
        /// M   | decimal    | Can represent money (the most common use) 
        /// or some other unit of measure
        /// </summary>
        public string TxnAmount
        {
            // This property is named TxnAmount, while the check record uses TxnTotalAmount.
            // Mapping code that treats both records alike has to handle the two names separately.
            get { return this._TxnAmount; }
            set { this._TxnAmount = value; }
        }

        /// <summary>
        /// Credit card charge bank account currency
        /// Key | CurrencyType | 
        /// M   | String(7)   | A monetary unit used by governments and central 
        /// banks (e.g. USD)
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Currency;

        /// <summary>
        /// Credit card charge bank account currency
        /// Key | CurrencyType | 
        /// M   | String(7)   | A monetary unit used by governments and central 
        /// banks (e.g. USD)
        /// </summary>
        public string Currency
        {
            // The String(7) limit is not checked, and null or empty values are kept.
            get { return this._Currency; }
            set { this._Currency = value; }
        }

        /// <summary>
        /// Vendor tax id
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _VendorTaxId;

        /// <summary>
        /// Vendor tax id
        /// </summary>
        public string VendorTaxId
        {
            // The tax id is kept as text exactly as supplied, with no format check.
            get { return this._VendorTaxId; }
            set { this._VendorTaxId = value; }
        }

        /// <summary>
        /// Charge exchange rate to account currency
        /// Key | RateType 
        /// M   | decimal    
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _ExchangeRate;

        /// <summary>
        /// Charge exchange rate to account currency
        /// Key | RateType 
        /// M   | decimal    
        /// </summary>
        public string ExchangeRate
        {
            // The rate is stored as text and is not used to compute AmountInHomeCurrency within
            // this class.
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
            // The home-currency amount is set independently, so it may not match TxnAmount
            // multiplied by ExchangeRate unless the caller keeps them in step.
            get { return this._AmountInHomeCurrency; }
            set { this._AmountInHomeCurrency = value; }
        }

        /// <summary>
        /// Charge memo
        /// Key | String Type 
        /// M   | String(4095)  
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Memo;

        /// <summary>
        /// Charge memo
        /// Key | String Type 
        /// M   | String(4095)  
        /// </summary>
        public string Memo
        {
            // The String(4095) limit is not enforced here.
            get { return this._Memo; }
            set { this._Memo = value; }
        }

        /// <summary>
        /// Vendor address line 1
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _VendorAddressLine1;

        /// <summary>
        /// Vendor address line 1
        /// </summary>
        public string VendorAddressLine1
        {
            get { return this._VendorAddressLine1; }
            set { this._VendorAddressLine1 = value; }
        } 

        /// <summary>
        /// Vendor address line 2
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _VendorAddressLine2;

        /// <summary>
        /// Vendor address line 2
        /// </summary>
        public string VendorAddressLine2
        {
            get { return this._VendorAddressLine2; }
            set { this._VendorAddressLine2 = value; }
        } 

        /// <summary>
        /// Vendor address line 3
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _VendorAddressLine3;

        /// <summary>
        /// Vendor address line 3
        /// </summary>
        public string VendorAddressLine3
        {
            get { return this._VendorAddressLine3; }
            set { this._VendorAddressLine3 = value; }
        } 

        /// <summary>
        /// Vendor bank account city
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _VendorAddressCity;

        /// <summary>
        /// Vendor bank account city
        /// </summary>
        public string VendorAddressCity
        {
            get { return this._VendorAddressCity; }
            set { this._VendorAddressCity = value; }
        } 

        /// <summary>
        /// Vendor bank account state.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _VendorAddressState;

        /// <summary>
        /// Vendor bank account state.
        /// </summary>
        public string VendorAddressState
        {
            get { return this._VendorAddressState; }
            set { this._VendorAddressState = value; }
        } 

        /// <summary>
        /// Vendor bank account country
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _VendorAddressCountry;

        /// <summary>
        /// Vendor bank account country
        /// </summary>
        public string VendorAddressCountry
        {
            get { return this._VendorAddressCountry; }
            set { this._VendorAddressCountry = value; }
        } 

        /// <summary>
        /// Vendor bank account postal code
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _VendorAddressPostalCode;

        /// <summary>
        /// Vendor bank account postal code
        /// </summary>
        public string VendorAddressPostalCode
        {
            get { return this._VendorAddressPostalCode; }
            set { this._VendorAddressPostalCode = value; }
        } 

        /// <summary>
        /// Returns a new object that is a copy of the current instance
        /// </summary>
        /// <returns>A new object that is a copy of the current instance.</returns>
        public object Clone()
        {
            // MemberwiseClone is shallow, so the copy shares CustomFields and any reference fields
            // from the base class with the original, and edits to those show up in both records.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Get entity type
        /// </summary>
        /// <returns>entity type</returns>
        public override EntityType GetEntityType()
        {
            // This tells a charge apart from a check, even though both derive from
            // PurchaseLineEntity.
            return EntityType.CreditCardCharge;
        }
    }
}
