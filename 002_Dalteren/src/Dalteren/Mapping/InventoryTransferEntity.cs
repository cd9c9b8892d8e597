/*
 * Holds one inventory transfer as string properties that can be serialized, shallow-copied and
 * identified by a fixed entity type.
 */
using Dalteren.PRIVERIO;
using System;
using System.Xml.Serialization;

namespace Dalteren.Mapping
{
    [Serializable]
    public class InventoryTransferEntity : PRIVERIOEntity, ICloneable
    {
        public string TxnDate { get; set; }
        public string FromInventorySite { get; set; }
        public string ToInventorySite { get; set; }
        public string Memo { get; set; }
        public string Item { get; set; }
        public string FromInventorySiteLocation { get; set; }
        public string ToInventorySiteLocation { get; set; }
        /// <summary>
        /// Quantity is kept as text, and this class does no numeric parsing or checking of it.
        /// </summary>
        public string QuantityTransferred { get; set; }
        public string SerialNumber { get; set; }
        public string LotNumber { get; set; }

        public object Clone()
        {
            // This is a shallow copy, but the properties declared here are immutable strings.
            return MemberwiseClone();
        }

        public override EntityType GetEntityType()
        {
            return EntityType.TransferInventory;
        }
    }
}
