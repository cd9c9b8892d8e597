/*
 * Holds one sales tax group item as text fields, each null until set and returned exactly as
 * stored, and tags itself as an item sales tax group through GetEntityType. The group's tax is
 * kept as a single string rather than as an ItemSalesTaxEntity object or a list, so nothing here
 * ties it to a tax record.
 */
using System;
using System.Diagnostics;

using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    #region ItemSalesTaxGroupEntity
    [Serializable]
    public class ItemSalesTaxGroupEntity : PRIVERIOEntity
    {
        #region Constructor
        public ItemSalesTaxGroupEntity()
            : base()
        {
        }
        #endregion
        #region Public Properties
        public String ItemSalesTax
        {
            get { return this._itemSalesTax; }
            set { this._itemSalesTax = value; }
        }

        public String ItemDescription
        {
            get { return this._itemDescription; }
            set { this._itemDescription = value; }
        }

        public String BarCodeValue
        {
            get { return this._barCodeValue; }
            set { this._barCodeValue = value; }
        }

        /// <summary>
        /// AssignEvenIfUsed and AllowOverride are strings too, so a flag value such as "Y" or
        /// "true" is stored unchecked, and its meaning is settled by whoever reads it.
        /// </summary>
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
        private String _itemSalesTax = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _itemDescription = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _barCodeValue = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _assignEvenIfUsed = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _allowOverride = null;
        #endregion
        public override Dalteren.PRIVERIO.EntityType GetEntityType()
        {
            return EntityType.ItemSalesTaxGroup;
        }

    }
    #endregion
}
