/*
 * Holds one build-assembly record as a serializable entity on the shared PRIVERIOEntity base.
 * Every value, including dates, quantities and yes/no flags, is kept as a plain string with no
 * parsing or checking. The header fields describe the assembly item, its site and its tracking
 * numbers. The LineItem-prefixed fields hold a single component line, so only one component fits
 * in an entity. The constructor runs the base constructor, which leaves change events off, and
 * then creates the custom-field holder. GetEntityType reports BuildAssembly so code working
 * through the base type can tell this row apart.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class BuildAssemblyEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Kept as text, so no date format is enforced here, and an unparsable value is stored
        /// unchanged.
        /// </summary>
        string mTxnDate;

        public string TxnDate
        {
            get { return mTxnDate; }
            set { mTxnDate = value; }
        }
        string mItemInventoryAssembly;

        public string ItemInventoryAssembly
        {
            get { return mItemInventoryAssembly; }
            set { mItemInventoryAssembly = value; }
        }
        string mInventorySite;

        public string InventorySite
        {
            get { return mInventorySite; }
            set { mInventorySite = value; }
        }
        string mInventorySiteLocation;

        public string InventorySiteLocation
        {
            get { return mInventorySiteLocation; }
            set { mInventorySiteLocation = value; }
        }
        /// <summary>
        /// This is separate from the base class's SNo: the base field of the same name is private,
        /// so the two never share a value.
        /// </summary>
        string mSerialNumber;

        public string SerialNumber
        {
            get { return mSerialNumber; }
            set { mSerialNumber = value; }
        }
        string mLotNumber;

        public string LotNumber
        {
            get { return mLotNumber; }
            set { mLotNumber = value; }
        }
        string mExpirationDateForSerialLotNumber;

        public string ExpirationDateForSerialLotNumber
        {
            get { return mExpirationDateForSerialLotNumber; }
            set { mExpirationDateForSerialLotNumber = value; }
        }
        /// <summary>
        /// These pending flags are strings rather than bools, so any "true"/"false" convention
        /// belongs to whoever reads or writes them.
        /// </summary>
        string mMarkPendingIfRequired;

        public string MarkPendingIfRequired
        {
            get { return mMarkPendingIfRequired; }
            set { mMarkPendingIfRequired = value; }
        }
        string mRemovePending;

        public string RemovePending
        {
            get { return mRemovePending; }
            set { mRemovePending = value; }
        }
        string mMemo;

        public string Memo
        {
            get { return mMemo; }
            set { mMemo = value; }
        }
        string mIsPending;

        public string IsPending
        {
            get { return mIsPending; }
            set { mIsPending = value; }
        }
        /// <summary>
        /// Quantities are strings, so comparing them without parsing goes wrong: ordinally "10"
        /// sorts before "9" because '1' comes before '9'.
        /// </summary>
        string mQuantityToBuild;

        public string QuantityToBuild
        {
            get { return mQuantityToBuild; }
            set { mQuantityToBuild = value; }
        }
        string mQuantityCanBuild;

        public string QuantityCanBuild
        {
            get { return mQuantityCanBuild; }
            set { mQuantityCanBuild = value; }
        }
        string mQuantityOnHand;

        public string QuantityOnHand
        {
            get { return mQuantityOnHand; }
            set { mQuantityOnHand = value; }
        }
        string mQuantityOnSalesOrder;

        public string QuantityOnSalesOrder
        {
            get { return mQuantityOnSalesOrder; }
            set { mQuantityOnSalesOrder = value; }
        }
        string mExternalId;

        public string ExternalId
        {
            get { return mExternalId; }
            set { mExternalId = value; }
        }
        /// <summary>
        /// Each line-item field is single-valued, so an entity carries one component line alongside
        /// the header.
        /// </summary>
        string mLineItem;

        public string LineItem
        {
            get { return mLineItem; }
            set { mLineItem = value; }
        }
        string mLineItemInventorySite;

        public string LineItemInventorySite
        {
            get { return mLineItemInventorySite; }
            set { mLineItemInventorySite = value; }
        }
        string mLineItemInventorySiteLocation;

        public string LineItemInventorySiteLocation
        {
            get { return mLineItemInventorySiteLocation; }
            set { mLineItemInventorySiteLocation = value; }
        }
        string mLineItemSerialNumber;

        public string LineItemSerialNumber
        {
            get { return mLineItemSerialNumber; }
            set { mLineItemSerialNumber = value; }
        }
        string mLineItemLotNumber;

        public string LineItemLotNumber
        {
            get { return mLineItemLotNumber; }
            set { mLineItemLotNumber = value; }
        }
        /// <summary>
        /// This mirrors the header's expiration field for the component's own serial or lot number.
        /// It is stored independently of it.
        /// </summary>
        string mLineItemExpirationDateForSerialLotNumber;

        public string LineItemExpirationDateForSerialLotNumber
        {
            get { return mLineItemExpirationDateForSerialLotNumber; }
            set { mLineItemExpirationDateForSerialLotNumber = value; }
        }
        string mLineItemDesc;

        public string LineItemDesc
        {
            get { return mLineItemDesc; }
            set { mLineItemDesc = value; }
        }
        string mLineItemQuantityOnHand;

        public string LineItemQuantityOnHand
        {
            get { return mLineItemQuantityOnHand; }
            set { mLineItemQuantityOnHand = value; }
        }
        string mLineItemQuantityNeeded;

        public string LineItemQuantityNeeded
        {
            get { return mLineItemQuantityNeeded; }
            set { mLineItemQuantityNeeded = value; }
        }

        /// <summary>
        /// Clone in the base uses MemberwiseClone, so a cloned entity shares this same
        /// CustomFieldsEntity instance with the original.
        /// </summary>
        CustomFieldsEntity mCustomFields;           //Custom Fields

        public CustomFieldsEntity CustomFields
        {
            get { return mCustomFields; }
            set { mCustomFields = value; }
        }

        /// <summary>
        /// Used to tell this row type apart when handled through the PRIVERIOEntity base.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.BuildAssembly;
        }

        public BuildAssemblyEntity()
            : base()
        {
            // This is created up front so CustomFields is non-null after construction. It becomes
            // null only if a caller assigns null.
            mCustomFields = new CustomFieldsEntity();           //Custom Fields
        }
    }
}
