/*
 * Holds one PriceLevel record as text fields for the level's type, a fixed percentage, a currency,
 * a per-item price or percentage, an adjustment and an active flag. Properties pass values
 * straight to these fields, GetEntityType tags the record for shared PRIVERIOEntity code, and
 * Clone returns a field-by-field copy.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Price level entity mapping to PRIVERIO base entities.
    /// </summary>
    [Serializable]
    public class PriceLevelEntity : PRIVERIOEntity 
    {
        #region Member Variables

        /// <summary>
        /// Prices and percentages are kept as strings with no numeric conversion, so a value such
        /// as 10% stays as written and any parsing falls to the code that reads it.
        /// </summary>
        string priceLevelType;
        string priceLevelFixedPercentage;
        string currency;
        string item;
        string customPrice;
        string customPricePercent;
        string adjustPercentage;
        string adjustRelativeTo;
        string isActive;

        #endregion

        #region Properties

        public string PriceLevelType { get { return this.priceLevelType; } set { this.priceLevelType = value; } }
        public string PriceLevelFixedPercentage { get { return this.priceLevelFixedPercentage; } set { this.priceLevelFixedPercentage = value; } }
        public string Currency { get { return this.currency; } set { this.currency = value; } }
        public string Item { get { return this.item; } set { this.item = value; } }
        public string CustomPrice { get { return this.customPrice; } set { this.customPrice = value; } }
        public string CustomPricePercent { get { return this.customPricePercent; } set { this.customPricePercent = value; } }
        public string AdjustPercentage { get { return this.adjustPercentage; } set { this.adjustPercentage = value; } }
        public string AdjustRelativeTo { get { return this.adjustRelativeTo; } set { this.adjustRelativeTo = value; } }
        public string IsActive { get { return this.isActive; } set { this.isActive = value; } }

        #endregion

        #region Methods
        /// <summary>
        /// Reports this record as a PriceLevel for shared PRIVERIOEntity handling.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.PriceLevel ;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy of every field, inherited ones included; because
        /// strings are immutable, setting a property on the copy leaves the original unchanged. The
        /// result is typed object, so callers cast it back to PriceLevelEntity.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
