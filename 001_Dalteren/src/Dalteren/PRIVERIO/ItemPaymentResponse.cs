/*
 * Lets XmlSerializer read an ItemPaymentQueryRs body, collecting each repeated ItemPaymentRet
 * element into Entities.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	[XmlRoot("ItemPaymentQueryRs")]
	public class ItemPaymentResponse : QueryResponse
	{
		[XmlElement(ElementName = "ItemPaymentRet")]
		public List<ItemPayment> Entities { get; set; }
	}
}
