/*
 * Holds one item-group record as serializable text values with a custom-fields object, and can
 * copy itself through ICloneable.
 */
using Dalteren.PRIVERIO;
using System;

namespace Dalteren.Mapping
{
  [Serializable()]
  public class ItemGroupEntity : PRIVERIOEntity, ICloneable
  {
    public ItemGroupEntity()
    {
      this.CustomFields = new Mapping.CustomFieldsEntity();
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

    public object Clone()
    {
      // MemberwiseClone makes a shallow copy, so the copy and the original share the same
      // CustomFieldsEntity and a change to its contents shows in both.
      return this.MemberwiseClone();
    }

    public override EntityType GetEntityType()
    {
      return EntityType.ItemGroup;
    }
  }
}
