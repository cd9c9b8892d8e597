/*
 * Lets XmlSerializer read an ItemServiceQueryRs body, collecting each repeated ItemServiceRet
 * element into Entities.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	[XmlRoot("ItemServiceQueryRs")]
	public class ItemServiceResponse : QueryResponse
	{
		[XmlElement(ElementName = "ItemServiceRet")]
		public List<ItemService> Entities { get; set; }
	}
}
