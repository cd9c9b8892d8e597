/*
 * Lets XmlSerializer read an ItemSalesTaxGroupQueryRs body, collecting each repeated
 * ItemSalesTaxGroupRet element into Entities as a flat list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	[XmlRoot("ItemSalesTaxGroupQueryRs")]
	public class ItemSalesTaxGroupResponse : QueryResponse
	{
		[XmlElement(ElementName = "ItemSalesTaxGroupRet")]
		public List<ItemSalesTaxGroup> Entities { get; set; }
	}
}
