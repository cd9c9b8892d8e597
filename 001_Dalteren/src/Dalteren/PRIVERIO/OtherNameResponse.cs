/*
 * Lets XmlSerializer read an OtherNameQueryRs body, collecting each repeated OtherNameRet element
 * into Entities.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	[XmlRoot("OtherNameQueryRs")]
	public class OtherNameResponse : QueryResponse
	{
		[XmlElement(ElementName = "OtherNameRet")]
		public List<OtherName> Entities { get; set; }
	}
}
