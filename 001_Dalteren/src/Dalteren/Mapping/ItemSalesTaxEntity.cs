/*
 * Holds one sales tax item as text fields, each null until set and stored exactly as given, and
 * tags itself as an item sales tax through GetEntityType. Unlike the payment record, it creates no
 * custom-field container, so it carries only the fields shown plus whatever its base class holds.
 */
using System;
using System.Diagnostics;

using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    #region ItemSalesTaxEntity
    [Serializable]
    public class ItemSalesTaxEntity : PRIVERIOEntity
    {
        #region Constructor
        public ItemSalesTaxEntity()
            : base()
        {
        }
        #endregion
        #region Public Properties
        public String Class
        {
            get { return this._class; }
            set { this._class = value; }
        }

        public String ItemDesc
        {
            get { return this._itemDesc; }
            set { this._itemDesc = value; }
        }

        /// <summary>
        /// TaxRate is text, so a value such as "8.25" or "8.25%" is kept as written. No numeric
        /// range or format is enforced, and any arithmetic must parse it first.
        /// </summary>
        public String TaxRate
        {
            get { return this._taxRate; }
            set { this._taxRate = value; }
        }

        /// <summary>
        /// TaxVendor is a plain string, not a link to a vendor object, so nothing here checks that
        /// it matches any vendor.
        /// </summary>
        public String TaxVendor
        {
            get { return this._taxVendor; }
            set { this._taxVendor = value; }
        }

        public String BarCodeValue
        {
            get { return this._barCodeValue; }
            set { this._barCodeValue = value; }
        }

        public String AssignEvenIfUsed
        {
            get { return this._assignEvenIfUsed; }
            set { this._assignEvenIfUsed = value; }
        }

        public String AllowOverride
        {
            get { return this._allowOverride; }
            set { this._allowOverride = value; }
        }
        #endregion
        #region Private Members
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _class = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _itemDesc = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _taxRate = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _taxVendor = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _barCodeValue = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _assignEvenIfUsed = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _allowOverride = null;
        #endregion
        public override Dalteren.PRIVERIO.EntityType GetEntityType()
        {
            return EntityType.ItemSalesTax;
        }

    }
    #endregion
}
