/*
 * Lets XmlSerializer read an ItemSalesTaxQueryRs body, collecting each repeated ItemSalesTaxRet
 * element into Entities.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	[XmlRoot("ItemSalesTaxQueryRs")]
	public class ItemSalesTaxResponse : QueryResponse
	{
		[XmlElement(ElementName = "ItemSalesTaxRet")]
		public List<ItemSalesTax> Entities { get; set; }
	}
}
