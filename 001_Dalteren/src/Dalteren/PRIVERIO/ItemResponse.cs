/*
 * Deserializes an ItemQueryRs body whose records may come as twelve different element kinds, each
 * kind gathered into its own numbered list. Reading Entities first stamps every record with a
 * subtype string naming the element it came from. It then joins all present lists, in numbering
 * order, into one new list of Item.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	[XmlRoot("ItemQueryRs")]
	public class ItemResponse : QueryResponse
	{
		[XmlElement(ElementName = "ItemServiceRet")]
		public List<ItemService> Entities1 { get; set; }

		[XmlElement(ElementName = "ItemNonInventoryRet")]
		public List<ItemNonInventory> Entities2 { get; set; }

		[XmlElement(ElementName = "ItemInventoryRet")]
		public List<ItemInventory> Entities3 { get; set; }

		[XmlElement(ElementName = "ItemOtherChargeRet")]
		public List<ItemOtherCharge> Entities4 { get; set; }

		[XmlElement(ElementName = "ItemInventoryAssemblyRet")]
		public List<ItemInventory> Entities5 { get; set; }

		[XmlElement(ElementName = "ItemFixedAssetRet")]
		public List<ItemNonInventory> Entities6 { get; set; }

		[XmlElement(ElementName = "ItemSubtotalRet")]
		public List<ItemInventory> Entities7 { get; set; }

		[XmlElement(ElementName = "ItemDiscountRet")]
		public List<ItemOtherCharge> Entities8 { get; set; }

		[XmlElement(ElementName = "ItemPaymentRet")]
		public List<ItemService> Entities9 { get; set; }

		[XmlElement(ElementName = "ItemSalesTaxRet")]
		public List<ItemNonInventory> Entities10 { get; set; }

		[XmlElement(ElementName = "ItemSalesTaxGroupRet")]
		public List<ItemInventory> Entities11 { get; set; }

		[XmlElement(ElementName = "ItemGroupRet")]
		public List<ItemInventory> Entities12 { get; set; }

		/// <summary>
		/// Hides the inherited Entities member. Each read builds a fresh list and reruns the
		/// stamping, so adding to or removing from the returned list changes nothing here. Edits to
		/// the records themselves do carry over, because the same record objects are shared. For
		/// example, two service records and one inventory record come back as service, service,
		/// inventory.
		/// </summary>
		public new List<Item> Entities
		{
			get
			{
				// Runs before merging so each shared record already carries its subtype when
				// returned.
				AssignItemSubtype();

				List<Item> items = new List<Item>();
				// A list whose element never appeared in the XML can stay null, so it is skipped
				// rather than added.
				if (Entities1 != null) items.AddRange(Entities1);
				if (Entities2 != null) items.AddRange(Entities2);
				if (Entities3 != null) items.AddRange(Entities3);
				if (Entities4 != null) items.AddRange(Entities4);
				if (Entities5 != null) items.AddRange(Entities5);
				if (Entities6 != null) items.AddRange(Entities6);
				if (Entities7 != null) items.AddRange(Entities7);
				if (Entities8 != null) items.AddRange(Entities8);
				if (Entities9 != null) items.AddRange(Entities9);
				if (Entities10 != null) items.AddRange(Entities10);
				if (Entities11 != null) items.AddRange(Entities11);
				if (Entities12 != null) items.AddRange(Entities12);

				return items;
			}
		}

		//assign subtype for items without subtype property.
		private void AssignItemSubtype()
		{
			// The subtype follows the element a record was read from, not its class, so lists that
			// share a class still get distinct subtypes.
			Entities1?.ForEach(x => x.ItemSubtype = "Service");
			Entities2?.ForEach(x => x.ItemSubtype = "NonInventory");
			Entities3?.ForEach(x => x.ItemSubtype = "Inventory");
			Entities4?.ForEach(x => x.ItemSubtype = "OtherCharge");
			Entities5?.ForEach(x => x.ItemSubtype = "InventoryAssembly");
			Entities6?.ForEach(x => x.ItemSubtype = "FixedAsset");
			Entities7?.ForEach(x => x.ItemSubtype = "Subtotal");
			Entities8?.ForEach(x => x.ItemSubtype = "Discount");
			Entities9?.ForEach(x => x.ItemSubtype = "Payment");
			Entities10?.ForEach(x => x.ItemSubtype = "SalesTax");
			Entities11?.ForEach(x => x.ItemSubtype = "SalesTaxGroup");
			Entities12?.ForEach(x => x.ItemSubtype = "ItemGroup");
		}
	}
}
