/*
 * Lets XmlSerializer read an ItemDiscountQueryRs body, collecting each repeated ItemDiscountRet
 * element into Entities.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	[XmlRoot("ItemDiscountQueryRs")]
	public class ItemDiscountResponse : QueryResponse
	{
		[XmlElement(ElementName = "ItemDiscountRet")]
		public List<ItemDiscount> Entities { get; set; }
	}
}
