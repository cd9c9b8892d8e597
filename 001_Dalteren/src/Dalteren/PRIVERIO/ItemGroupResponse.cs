/*
 * Lets XmlSerializer read an ItemGroupQueryRs body, collecting each repeated ItemGroupRet element
 * into Entities.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	[XmlRoot("ItemGroupQueryRs")]
	public class ItemGroupResponse : QueryResponse
	{
		[XmlElement(ElementName = "ItemGroupRet")]
		public List<ItemGroup> Entities { get; set; }
	}
}
