/*
 * Holds one inventory adjustment record as a plain data object whose fields are all kept as text,
 * apart from a nested custom-fields object. Each property reads and writes its own backing field
 * with no checks, so callers may fill it in any order and must do all parsing of dates, quantities
 * and values themselves. The constructor creates the custom-fields object up front. Clone gives a
 * shallow copy, and GetEntityType reports the adjustment kind to code that handles the record
 * through its base class.
 */
using System;
using System.Windows;

namespace Dalteren.Mapping
{    
    /// <summary>
    /// Serialization writes every field, including the nested custom-fields object, so binary
    /// serialization of this record only succeeds if CustomFieldsEntity is itself serializable.
    /// </summary>
    [Serializable()]
    public class InventoryAdjustmentEntity : PRIVERIOEntity, ICloneable
    {
        /// <summary>
        /// Every string field starts as null and stays null until its property is set, so readers
        /// must allow for null as well as empty text.
        /// </summary>
        private string _account;
        private string _txnDate;
        private string _inventorySite;
        private string _customer;
        private string _customerAccountNumber;
        private string _class;
        private string _memo;
        private string _item;
        private string _serialNumber;
        private string _serialNumberAddedOrRemoved;
        private string _lotNumber;
        private string _inventorySiteLocation;
        /// <summary>
        /// The amount fields are plain strings with no parsing or cross-check, so a
        /// QuantityDifference of "5" beside a NewQuantity of "3" is stored exactly as given, and
        /// any text, even non-numeric, is accepted.
        /// </summary>
        private string _quantityDifference;
        private string _valueDifference;
        private string _newQuantity;
        private string _newValue;
        private string _addSerialNumber;
        private string _removeSerialNumber;
        private string _adjustmentType;
        private string _expirationDate;
        private string _lotCount;
        /// <summary>
        /// The constructor fills this field, so it is non-null on a fresh instance, but the public
        /// setter can still replace it with null.
        /// </summary>
        private CustomFieldsEntity _customFields;

        #region properties

        public string Account
        {
            get { return this._account; }
            set { this._account = value; }
        }
        public string TxnDate
        {
            get { return this._txnDate; }
            set { this._txnDate = value; }
        }
        public string InventorySite
        {
            get { return this._inventorySite; }
            set { this._inventorySite = value; }
        }
        public string Customer
        {
            get { return this._customer; }
            set { this._customer = value; }
        }
        public string CustomerAccountNumber
        {
            get { return this._customerAccountNumber; }
            set { this._customerAccountNumber = value; }
        }
        public string Class
        {
            get { return this._class; }
            set { this._class = value; }
        }
        public string Memo
        {
            get { return this._memo; }
            set { this._memo = value; }
        }
        public string Item
        {
            get { return this._item; }
            set { this._item = value; }
        }
        public string SerialNumber
        {
            get { return this._serialNumber; }
            set { this._serialNumber = value; }
        }
        public string SerialNumberAddedOrRemoved
        {
            get { return this._serialNumberAddedOrRemoved; }
            set { this._serialNumberAddedOrRemoved = value; }
        }
        public string LotNumber
        {
            get { return this._lotNumber; }
            set { this._lotNumber = value; }
        }
        public string InventorySiteLocation
        {
            get { return this._inventorySiteLocation; }
            set { this._inventorySiteLocation = value; }
        }
        public string QuantityDifference
        {
            get { return this._quantityDifference; }
            set { this._quantityDifference = value; }
        }
        public string ValueDifference
        {
            get { return this._valueDifference; }
            set { this._valueDifference = value; }
        }
        public string NewQuantity
        {
            get { return this._newQuantity; }
            set { this._newQuantity = value; }
        }
        public string NewValue
        {
            get { return this._newValue; }
            set { this._newValue = value; }
        }
        public string AddSerialNumber
        {
            get { return this._addSerialNumber; }
            set { this._addSerialNumber = value; }
        }
        public string RemoveSerialNumber
        {
            get { return this._removeSerialNumber; }
            set { this._removeSerialNumber = value; }
        }
        public string AdjustmentType
        {
            get { return this._adjustmentType; }
            set { this._adjustmentType = value; }
        }
        public string ExpirationDate
        {
            get { return this._expirationDate; }
            set { this._expirationDate = value; }
        }
        public string LotCount
        {
            get { return this._lotCount; }
            set { this._lotCount = value; }
        }
        public CustomFieldsEntity CustomFields
        {
            get { return this._customFields; }
            set { this._customFields = value; }
        }
        #endregion

        /// <summary>
        /// MemberwiseClone copies field references, so the clone and the original share one
        /// CustomFieldsEntity, and a change made through one shows in the other. Assigning a string
        /// property on the clone leaves the original unchanged, because strings are immutable and
        /// only the clone's reference is replaced.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// The returned kind identifies this record to code that handles it only as a PRIVERIOEntity.
        /// Returning another value would make that code treat the record as a different entity
        /// type.
        /// </summary>
        public override Dalteren.PRIVERIO.EntityType GetEntityType()
        {
            return Dalteren.PRIVERIO.EntityType.InventoryAdjustment;
        }

        /// <summary>
        /// Creating the custom-fields object here lets callers write to CustomFields right after
        /// construction without a null check.
        /// </summary>
        public InventoryAdjustmentEntity()
        {
            this._customFields = new CustomFieldsEntity();
        }
    }

}
