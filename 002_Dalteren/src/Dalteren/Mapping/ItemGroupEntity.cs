/*
 * Holds one item group as text fields under the PRIVERIOEntity base, with a custom-field set made
 * at construction, a copy method and an ItemGroup entity-kind tag.
 */
namespace Dalteren.Mapping
{
    using System;

    using Dalteren.PRIVERIO;
    using System.Xml.Serialization;

    [Serializable]
    public class ItemGroupEntity : PRIVERIOEntity, ICloneable
    {
        public ItemGroupEntity()
        {
            this.CustomFields = new CustomFieldsEntity();
        }

        public string Description { get; set; }

        public string PrintItems { get; set; }

        public string IsActive { get; set; }

        public string UnitOfMeasureSet { get; set; }

        public string Item { get; set; }

        public string Quantity { get; set; }

        public string ItemDesc { get; set; }

        public string ItemUnitOfMeasure { get; set; }

        public string BarCodeValue { get; set; }

        public string AssignEvenIfUsed { get; set; }

        public string AllowOverride { get; set; }

        public CustomFieldsEntity CustomFields { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares the same CustomFieldsEntity
        /// object and changes to its contents show in both.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public override EntityType GetEntityType()
        {
            return EntityType.ItemGroup;
        }
    }
}
