/*
 * Lets XmlSerializer read an ItemFixedAssetQueryRs body, collecting each repeated
 * ItemFixedAssetRet element into Entities.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	[XmlRoot("ItemFixedAssetQueryRs")]
	public class ItemFixedAssetResponse : QueryResponse
	{
		[XmlElement(ElementName = "ItemFixedAssetRet")]
		public List<ItemFixedAsset> Entities { get; set; }
	}
}
