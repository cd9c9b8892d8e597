/*
 * Adds item values (group flag, rate, cost, description, item type, sales tax code) to the name
 * and ID fields inherited from FieldRefEntity.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class FieldItem : FieldRefEntity
    {
        public FieldItem()
        {
        }

        public bool isGroup { get; set; }

        public string Rate { get; set; }

        public string Cost { get; set; }

        public string Description { get; set; }

        public string ItemType { get; set; }
        public string SalesTaxCode { get; set; }
    }
}
