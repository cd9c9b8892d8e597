/*
 * Lets XmlSerializer read an ItemInventoryQueryRs body, collecting each repeated ItemInventoryRet
 * element into Entities.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	[XmlRoot("ItemInventoryQueryRs")]
	public class ItemInventoryResponse : QueryResponse
	{
		[XmlElement(ElementName = "ItemInventoryRet")]
		public List<ItemInventory> Entities { get; set; }
	}
}
