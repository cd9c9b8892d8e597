/*
 * Deserializes a TransferInventoryRet element. It adds the source site, target site, memo and
 * lines to the fields inherited from TxnEntity.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Maps one TransferInventoryRet element.
    /// </summary>
    [XmlRoot(ElementName = "TransferInventoryRet")]
    public class InventoryTransfer : TxnEntity
    {
        [XmlElement(ElementName = "FromInventorySiteRef")]
        public FieldRefEntity FromInventorySite { get; set; }

        [XmlElement(ElementName = "ToInventorySiteRef")]
        public FieldRefEntity ToInventorySite { get; set; }

        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }

        /// <summary>
        /// Because XmlElement is on a list, each TransferInventoryLineRet child of the root becomes
        /// one entry, with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "TransferInventoryLineRet")]
        public List<InventoryTransferLine> InventoryTransferLine { get; set; }
    }
}
