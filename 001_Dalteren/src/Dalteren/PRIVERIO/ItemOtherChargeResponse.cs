/*
 * Lets XmlSerializer read an ItemOtherChargeQueryRs body, collecting each repeated
 * ItemOtherChargeRet element into Entities as a flat list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	[XmlRoot("ItemOtherChargeQueryRs")]
	public class ItemOtherChargeResponse : QueryResponse
	{
		[XmlElement(ElementName = "ItemOtherChargeRet")]
		public List<ItemOtherCharge> Entities { get; set; }
	}
}
