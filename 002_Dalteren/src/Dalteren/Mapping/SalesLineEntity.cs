/*
 * Holds one sales line's values as an abstract, serializable record that derived types extend;
 * every value except the nested custom fields is kept as a string, so numbers, dates and flags
 * arrive unparsed and unchecked.
 */
using System;

namespace Dalteren.Mapping
{
    [Serializable]
    public abstract class SalesLineEntity : PRIVERIOEntity
    {

        public string Item { get; set; }

        public string InventorySite { get; set; }

        public string InventorySiteLocation { get; set; }

        public string Description { get; set; }

        public string Rate { get; set; }

        public string Quantity { get; set; }

        public string Amount { get; set; }

        public string SalesTaxCode { get; set; }

        public string Class { get; set; }

        public string ServiceDate { get; set; }

        public string MarkupPrice { get; set; }

        public string MarkupPercent { get; set; }

        public string Other1 { get; set; }

        public string Other2 { get; set; }

        public string UnitOfMeasure { get; set; }

        public string SerialNumber { get; set; }

        public string LotNumber { get; set; }

        public string ShippingAmount { get; set; }

        public string HandlingCharge { get; set; }

        public string Discount { get; set; }

        public string DiscountPercent { get; set; }

        public string TaxAmount { get; set; }

        /// <summary>
        /// A text flag; nothing here parses or constrains its value.
        /// </summary>
        public string IsTaxIncluded { get; set; }

        /// <summary>
        /// Not initialized here, so it stays null until a caller assigns it.
        /// </summary>
        public CustomFieldsEntity CustomFields { get; set; }
    }
}
