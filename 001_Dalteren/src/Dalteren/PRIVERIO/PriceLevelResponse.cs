/*
 * Lets XmlSerializer read a PriceLevelQueryRs body, collecting each repeated PriceLevelRet element
 * into Entities.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	[XmlRoot("PriceLevelQueryRs")]
	public class PriceLevelResponse : QueryResponse
	{
		[XmlElement(ElementName = "PriceLevelRet")]
		public List<PriceLevel> Entities { get; set; }
	}
}
