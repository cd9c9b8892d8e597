/*
 * Holds one item receipt as text fields, layered on top of whatever PurchaseLineEntity already
 * carries, and can copy itself. Vendor details, dates, accounts, amounts and contact data are all
 * strings. Each defaults to null and is stored exactly as set, so no field is checked or derived
 * from another. Clone makes a shallow field-by-field copy, including the fields inherited from the
 * base class, and GetEntityType tags the object as an item receipt.
 */
using System;
using System.Diagnostics;

using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class ItemReceiptEntity : PurchaseLineEntity, ICloneable
    {
        #region Public Properties
        public String Vendor
        {
            get { return this._vendor; }
            set { this._vendor = value; }
        }

        public String VendorAccountNumber
        {
            get { return this._vendorAccountNumber; }
            set { this._vendorAccountNumber = value; }
        }

        public String VendorTaxId
        {
            get { return this._vendorTaxId; }
            set { this._vendorTaxId = value; }
        }

        /// <summary>
        /// TxnDate is kept as a string, so no date format is imposed or checked here.
        /// </summary>
        public String TxnDate
        {
            get { return this._txnDate; }
            set { this._txnDate = value; }
        }

        public String APAccount
        {
            get { return this._apAccount; }
            set { this._apAccount = value; }
        }

        public String LiabilityAccount
        {
            get { return this._liabilityAccount; }
            set { this._liabilityAccount = value; }
        }

        /// <summary>
        /// TotalAmount, ExchangeRate and AmountInHomeCurrency are not computed from one another.
        /// For example, setting TotalAmount to "100" and ExchangeRate to "1.5" leaves
        /// AmountInHomeCurrency null until it is set directly, so callers must keep the three
        /// consistent.
        /// </summary>
        public String TotalAmount
        {
            get { return this._totalAmount; }
            set { this._totalAmount = value; }
        }

        public String Currency
        {
            get { return this._currency; }
            set { this._currency = value; }
        }

        public String ExchangeRate
        {
            get { return this._exchangeRate; }
            set { this._exchangeRate = value; }
        }

        public String AmountInHomeCurrency
        {
            get { return this._amountInHomeCurrency; }
            set { this._amountInHomeCurrency = value; }
        }

        public String Memo
        {
            get { return this._memo; }
            set { this._memo = value; }
        }

        public String PurchaseOrder
        {
            get { return this._purchaseOrder; }
            set { this._purchaseOrder = value; }
        }

        public String Email
        {
            get { return this._email; }
            set { this._email = value; }
        }

        public String Phone
        {
            get { return this._phone; }
            set { this._phone = value; }
        }

        #endregion
        #region Private Members

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _vendor = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _vendorAccountNumber = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _vendorTaxId = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _txnDate = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _apAccount = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _liabilityAccount = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _totalAmount = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _currency = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _exchangeRate = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _amountInHomeCurrency = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _memo = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _purchaseOrder = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _email = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _phone = null;
        #endregion

        /// <summary>
        /// MemberwiseClone copies every field, own and inherited, by value. The string fields act
        /// as independent copies because strings are immutable, but any reference-type field in the
        /// base class would be shared between the original and the clone. The result is typed
        /// object, so callers must cast it back to ItemReceiptEntity.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public override Dalteren.PRIVERIO.EntityType GetEntityType()
        {
            return EntityType.ItemReceipt;
        }
        public ItemReceiptEntity()
            : base()
        {
        }
    }
}
