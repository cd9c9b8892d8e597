/*
 * Holds one fixed-asset item as a set of text fields under the shared PRIVERIOEntity base, marked
 * serializable. The constructor gives it an empty custom-field set, and GetEntityType reports the
 * ItemFixedAsset kind for code that works with the base type.
 */
namespace Dalteren.Mapping
{
    using System;
    using System.Xml.Serialization;

    using Dalteren.PRIVERIO;

    [Serializable]
    public class ItemFixedAssetEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Creating CustomFields here means a new instance never has it null, although the public
        /// setter can still assign null later.
        /// </summary>
        public ItemFixedAssetEntity()
        {
            this.CustomFields = new CustomFieldsEntity();
        }

        public CustomFieldsEntity CustomFields { get; set; }

        public string Class { get; set; }

        public string AcquiredAs { get; set; }

        public string PurchaseDesc { get; set; }

        /// <summary>
        /// Dates, costs, prices and flags are all kept as plain strings; nothing in this class
        /// parses or checks their format.
        /// </summary>
        public string PurchaseDate { get; set; }

        public string PurchaseCost { get; set; }

        public string VendorOrPayeeName { get; set; }

        public string AssetAccount { get; set; }

        public string AssetDescription { get; set; }

        public string Location { get; set; }

        public string PONumber { get; set; }

        public string SerialNumber { get; set; }

        public string WarrantyExpiryDate { get; set; }

        public string Notes { get; set; }

        public string AssetNumber { get; set; }

        public string CostBasis { get; set; }

        public string YearEndAccumulatedDepreciation { get; set; }

        public string YearEndBookValue { get; set; }

        public string SalesDesc { get; set; }

        public string SalesDate { get; set; }

        public string SalesPrice { get; set; }

        public string SalesExpense { get; set; }

        public string BarCodeValue { get; set; }

        public string AssignEvenIfUsed { get; set; }

        public string AllowOverride { get; set; }

        public string IsActive { get; set; }

        /// <summary>
        /// The result is a constant, so every instance reports ItemFixedAsset whatever its field
        /// values.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.ItemFixedAsset;
        }
    }
}
