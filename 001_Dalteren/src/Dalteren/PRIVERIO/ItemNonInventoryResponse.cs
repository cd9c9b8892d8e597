/*
 * Lets XmlSerializer read an ItemNonInventoryQueryRs body, collecting each repeated
 * ItemNonInventoryRet element into Entities as a flat list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	[XmlRoot("ItemNonInventoryQueryRs")]
	public class ItemNonInventoryResponse : QueryResponse
	{
		[XmlElement(ElementName = "ItemNonInventoryRet")]
		public List<ItemNonInventory> Entities { get; set; }
	}
}
