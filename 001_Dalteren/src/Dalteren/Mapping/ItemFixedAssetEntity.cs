/*
 * Holds one fixed-asset item record as a serializable set of text values plus a custom-fields
 * object, under the shared base entity type. GetEntityType reports its kind as ItemFixedAsset, so
 * callers holding the base type can tell it apart.
 */
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
  [System.Serializable()]
  public class ItemFixedAssetEntity : PRIVERIOEntity
  {
    public ItemFixedAssetEntity()
    {
      // Created up front so CustomFields is not null on a newly built record, and callers can fill
      // it without a null check unless they later assign null.
      this.CustomFields = new Mapping.CustomFieldsEntity();
    }

    public CustomFieldsEntity CustomFields{ get;  set;}
    public string Class { get;  set;}
    public string AcquiredAs { get;  set;}
    public string PurchaseDesc { get;  set;}
    public string PurchaseDate { get;  set;}
    /// <summary>
    /// Cost and date values are kept as raw strings, so nothing here parses or checks their format.
    /// </summary>
    public string PurchaseCost { get;  set;}
    public string VendorOrPayeeName { get;  set;}
    public string AssetAccount { get;  set;}
    public string AssetDescription { get;  set;}
    public string Location { get;  set;}
    public string PONumber { get;  set;}
    public string SerialNumber { get;  set;}
    public string WarrantyExpiryDate { get;  set;}
    public string Notes { get;  set;}
    public string AssetNumber { get;  set;}
    public string CostBasis { get;  set;}
    public string YearEndAccumulatedDepreciation { get;  set;}
    public string YearEndBookValue { get;  set;}
    public string SalesDesc { get;  set;}
    public string SalesDate { get;  set;}
    public string SalesPrice { get;  set;}
    public string SalesExpense { get;  set;}
    public string BarCodeValue { get;  set;}
    public string AssignEvenIfUsed { get;  set;}
    public string AllowOverride { get;  set;}
    public string IsActive { get;  set;}

    public override EntityType GetEntityType()
    {
      return EntityType.ItemFixedAsset;
    }
  }
}
