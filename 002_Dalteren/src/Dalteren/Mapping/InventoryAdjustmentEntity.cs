/*
 * Keeps one inventory adjustment as string properties plus a set of custom fields. It reports its
 * kind to shared PRIVERIOEntity code as InventoryAdjustment, and it can be shallow-copied.
 */
using System;
using Dalteren.PRIVERIO;
using System.ComponentModel.DataAnnotations;

namespace Dalteren.Mapping
{
    [Serializable]
    public class InventoryAdjustmentEntity : PRIVERIOEntity, ICloneable
    {
        public string Account { get; set; }
        public string TxnDate { get; set; }
        public string InventorySite { get; set; }
        public string Customer { get; set; }
        public string CustomerAccountNumber { get; set; }
        public string Class { get; set; }
        public string Memo { get; set; }
        public string Item { get; set; }
        public string SerialNumber { get; set; }
        public string SerialNumberAddedOrRemoved { get; set; }
        public string LotNumber { get; set; }
        public string InventorySiteLocation { get; set; }
        /// <summary>
        /// QuantityDifference, ValueDifference, NewQuantity and NewValue are stored as text, and
        /// this class never parses or checks them.
        /// </summary>
        public string QuantityDifference { get; set; }
        public string ValueDifference { get; set; }
        public string NewQuantity { get; set; }
        public string NewValue { get; set; }
        public string AddSerialNumber { get; set; }
        public string RemoveSerialNumber { get; set; }
        public string AdjustmentType { get; set; }
        public string ExpirationDate { get; set; }
        public string LotCount { get; set; }
        public CustomFieldsEntity CustomFields { get; set; }
        #region Clone
        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the copy and the original share the same
        /// CustomFieldsEntity, and a change to custom fields on one shows on the other.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion
        public override EntityType GetEntityType()
        {
            return EntityType.InventoryAdjustment;
        }
        public InventoryAdjustmentEntity()
        {
            // A new entity starts with CustomFields set, so callers can add custom fields without
            // a null check, though the setter can still store null.
            this.CustomFields = new CustomFieldsEntity();
        }
    }
}
