/*
 * Holds one item payment record as plain text fields for the mapping layer, plus a custom-field
 * container created at construction. Every value, including flag-like ones such as
 * AssignEvenIfUsed, AllowOverride and IsActive, starts as null and is stored and returned exactly
 * as given, with no parsing or checking. The record reports its kind through GetEntityType. The
 * Serializable attribute lets the whole object, private fields included, be serialized.
 */
using System;
using System.Diagnostics;

using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    #region ItemPaymentEntity
    [Serializable]
    public class ItemPaymentEntity : PRIVERIOEntity
    {
        #region Constructor
        public ItemPaymentEntity()
            : base()
        {
            // Creating the container here means CustomFields is non-null on a freshly built
            // instance, so callers can fill it at once. The setter still accepts null, and after
            // that this guarantee no longer holds.
            this.CustomFields = new CustomFieldsEntity();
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

        public String DepositToAccount
        {
            get { return this._depositToAccount; }
            set { this._depositToAccount = value; }
        }

        public String PaymentMethod
        {
            get { return this._paymentMethod; }
            set { this._paymentMethod = value; }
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

        /// <summary>
        /// IsActive is text, not bool, so values such as "true", "1" or "" are kept as given, and
        /// reading code must decide what counts as active.
        /// </summary>
        public String IsActive
        {
            get { return this._isActive; }
            set { this._isActive = value; }
        }

        #region Custom Fields
        public CustomFieldsEntity CustomFields
        {
            get { return this._customFields; }
            set { this._customFields = value; }
        }

        #endregion
        #endregion
        #region Private Members
        /// <summary>
        /// Each backing field is hidden from the debugger so that a property and its field are not
        /// shown twice in watch windows. This has no effect on serialization.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _class = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _itemDesc = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _depositToAccount = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _paymentMethod = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _barCodeValue = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _assignEvenIfUsed = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _allowOverride = null;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private String _isActive = null;

        #endregion

        #region CustomFields
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CustomFieldsEntity _customFields = null;
        #endregion


        /// <summary>
        /// The fixed kind tag lets code holding a PRIVERIOEntity tell this record apart without a type
        /// check; changing it changes how the record is handled.
        /// </summary>
        public override Dalteren.PRIVERIO.EntityType GetEntityType()
        {
            return EntityType.ItemPayment;
        }
       
    }
    #endregion
}
