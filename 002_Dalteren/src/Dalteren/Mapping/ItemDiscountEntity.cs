/*
 * Holds one discount item record as text properties plus a CustomFieldsEntity, derived from
 * PRIVERIOEntity and tagged by GetEntityType as ItemDiscount.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class ItemDiscountEntity : PRIVERIOEntity
    {
        #region Constructor(s)

        public ItemDiscountEntity()
            : base()
        {
            // A new discount entity starts with an empty custom fields container, so it is not
            // null after construction.
            CustomFields = new CustomFieldsEntity();
        }

        #endregion

        #region Members (Properties)

        public string FullName { get; set; }

        public string IsActive { get; set; }

        public string Parent { get; set; }

        public string Sublevel { get; set; }

        public string Class { get; set; }

        public string ItemDesc { get; set; }

        public string SalesTax { get; set; }

        /// <summary>
        /// The rate and its percent form are two independent strings, and neither is derived from
        /// the other here.
        /// </summary>
        public string DiscountRate { get; set; }

        public string DiscountRatePercent { get; set; }

        public string Account { get; set; }

        public string BarCode { get; set; }

        public string AssignEvenIfUsed { get; set; }

        public string AllowOverride { get; set; }

        public CustomFieldsEntity CustomFields { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Code holding a PRIVERIOEntity uses this value to recognise a discount item.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.ItemDiscount;
        }

        #endregion
    }
}
