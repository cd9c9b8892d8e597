/*
 * Holds a vendor credit as text fields on top of the purchase line data it inherits. It adds the
 * vendor's identity and contact details, the accounts payable account, the date, the amounts, the
 * currency and the memo. The constructor gives every new instance its own empty
 * CustomFieldsEntity. Clone makes a shallow copy that shares that same custom fields object with
 * the original. GetEntityType reports the VendorCredit kind to code that works through the base
 * types.
 */
using Dalteren.PRIVERIO;
using System;

namespace Dalteren.Mapping
{
    /// <summary>
    /// For binary serialization, the PurchaseLineEntity base and any object stored in a field, such
    /// as the CustomFieldsEntity, must be serializable too. The class also implements ICloneable so
    /// callers can copy it through that interface.
    /// </summary>
    [Serializable]
    public class VendorCreditEntity : PurchaseLineEntity, ICloneable
    {
        /// <summary>
        /// The vendor is stored by text rather than as a linked object, together with its account
        /// number and tax id.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string vendor;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string vendorAccountNumber;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string vendorTaxId;
        /// <summary>
        /// The accounts payable account is kept as text and is not checked here.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string aPAccount;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string txnDate;
        /// <summary>
        /// CreditAmount is text, so it is not parsed and no sign or range is checked.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string creditAmount;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string currency;
        /// <summary>
        /// AmountInHomeCurrency is not derived here: with CreditAmount "100" and ExchangeRate
        /// "1.2", it keeps whatever was assigned, not "120".
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string exchangeRate;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string amountInHomeCurrency;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string memo;
        /// <summary>
        /// OpenAmount is also stored independently and is not reduced as the credit is applied.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string openAmount;
        /// <summary>
        /// Email and phone are free text with no format check.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string email;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string phone;

        public string Vendor
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return vendor;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                vendor = value;
            }
        }

        public string VendorAccountNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return vendorAccountNumber;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                vendorAccountNumber = value;
            }
        }

        public string VendorTaxId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return vendorTaxId;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                vendorTaxId = value;
            }
        }

        public string APAccount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return aPAccount;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                aPAccount = value;
            }
        }

        public string TxnDate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return txnDate;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                txnDate = value;
            }
        }

        public string CreditAmount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return creditAmount;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                creditAmount = value;
            }
        }

        public string Currency
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return currency;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                currency = value;
            }
        }

        public string ExchangeRate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return exchangeRate;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                exchangeRate = value;
            }
        }

        public string AmountInHomeCurrency
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return amountInHomeCurrency;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                amountInHomeCurrency = value;
            }
        }

        public string Memo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return memo;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                memo = value;
            }
        }

        public string OpenAmount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return openAmount;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                openAmount = value;
            }
        }

        public string Email
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return email;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                email = value;
            }
        }

        public string Phone
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return phone;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                phone = value;
            }
        }

        /// <summary>
        /// Assigning CustomFields here means a newly built vendor credit never starts with it null.
        /// Each instance made through this constructor gets its own empty object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public VendorCreditEntity()
        {
            this.CustomFields=new CustomFieldsEntity();
        }

        /// <summary>
        /// MemberwiseClone copies every field of this object and its base types, but it does not
        /// run the constructor. The copy therefore points at the same CustomFieldsEntity and any
        /// other referenced objects as the original, so changing custom fields through one shows
        /// through the other. The string fields are immutable, so sharing them is harmless. The
        /// result is typed as object and must be cast back to VendorCreditEntity.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Overrides the base so the record is reported as a vendor credit rather than as a plain
        /// purchase line.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override EntityType GetEntityType()
        {
            return EntityType.VendorCredit;
        }
    }
}
