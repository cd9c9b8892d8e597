/*
 * Maps item and list query responses from XML onto typed lists for XmlSerializer. Each class binds
 * one root element name, such as ItemInventoryQueryRs, and gathers every repeated child of one
 * element name into its Entities list, so a response with three ItemInventoryRet children yields a
 * list of three. All twelve classes follow the same pattern and derive from QueryResponse, which
 * holds whatever the root carries besides those children.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// The root name must match the response element exactly, because XmlSerializer rejects a
    /// document whose root differs. A deserializer built for this type therefore reads only this
    /// one response kind.
    /// </summary>
    [XmlRoot("ItemInventoryQueryRs")]
    public class ItemInventoryResponse : QueryResponse
    {

        /// <summary>
        /// XmlElement on a list, rather than XmlArray, means the children sit directly under the
        /// root with no wrapping element. When the response has none, this list may be left null,
        /// so callers should check it before iterating.
        /// </summary>
        [XmlElement(ElementName = "ItemInventoryRet")]
        public List<ItemInventory> Entities { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before
        /// filling it. NoInlining only stops the JIT from inlining this empty body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemInventoryResponse()
        {
        }
    }

    [XmlRoot("ItemNonInventoryQueryRs")]
    public class ItemNonInventoryResponse : QueryResponse
    {

        [XmlElement(ElementName = "ItemNonInventoryRet")]
        public List<ItemNonInventory> Entities { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemNonInventoryResponse()
        {
        }
    }

    [XmlRoot("ItemServiceQueryRs")]
    public class ItemServiceResponse : QueryResponse
    {

        [XmlElement(ElementName = "ItemServiceRet")]
        public List<ItemService> Entities { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemServiceResponse()
        {
        }
    }

    [XmlRoot("ItemOtherChargeQueryRs")]
    public class ItemOtherChargeResponse : QueryResponse
    {

        [XmlElement(ElementName = "ItemOtherChargeRet")]
        public List<ItemOtherCharge> Entities { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemOtherChargeResponse()
        {
        }
    }

    [XmlRoot("ItemGroupQueryRs")]
    public class ItemGroupResponse : QueryResponse
    {

        [XmlElement(ElementName = "ItemGroupRet")]
        public List<ItemGroup> Entities { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemGroupResponse()
        {
        }
    }

    [XmlRoot("ItemDiscountQueryRs")]
    public class ItemDiscountResponse : QueryResponse
    {

        [XmlElement(ElementName = "ItemDiscountRet")]
        public List<ItemDiscount> Entities { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemDiscountResponse()
        {
        }
    }

    [XmlRoot("ItemFixedAssetQueryRs")]
    public class ItemFixedAssetResponse : QueryResponse
    {

        [XmlElement(ElementName = "ItemFixedAssetRet")]
        public List<ItemFixedAsset> Entities { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemFixedAssetResponse()
        {
        }
    }

    [XmlRoot("ItemPaymentQueryRs")]
    public class ItemPaymentResponse : QueryResponse
    {

        [XmlElement(ElementName = "ItemPaymentRet")]
        public List<ItemPayment> Entities { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemPaymentResponse()
        {
        }
    }

    [XmlRoot("ItemSalesTaxQueryRs")]
    public class ItemSalesTaxResponse : QueryResponse
    {

        [XmlElement(ElementName = "ItemSalesTaxRet")]
        public List<ItemSalesTax> Entities { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemSalesTaxResponse()
        {
        }
    }

    [XmlRoot("ItemSalesTaxGroupQueryRs")]
    public class ItemSalesTaxGroupResponse : QueryResponse
    {

        [XmlElement(ElementName = "ItemSalesTaxGroupRet")]
        public List<ItemSalesTaxGroup> Entities { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemSalesTaxGroupResponse()
        {
        }

    }

    /// <summary>
    /// This class and PriceLevelResponse bind non-item list responses but use the same
    /// element-to-list mapping as the item classes above.
    /// </summary>
    [XmlRoot("OtherNameQueryRs")]
    public class OtherNameResponse : QueryResponse
    {

        [XmlElement(ElementName = "OtherNameRet")]
        public List<OtherName> Entities { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OtherNameResponse()
        {
        }
    }

    [XmlRoot("PriceLevelQueryRs")]
    public class PriceLevelResponse : QueryResponse
    {

        [XmlElement(ElementName = "PriceLevelRet")]
        public List<PriceLevel> Entities { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PriceLevelResponse()
        {
        }
    }
}
