namespace Dalteren.Mapping
{
    /// <summary>
    /// The attribute is not inherited, so each concrete subclass must carry it too to be
    /// serializable by runtime serializers that check it.
    /// </summary>
    [System.Serializable]
    public abstract class SalesLineEntity : PRIVERIOEntity
    {
        public string Item { get; set; }
        public string InventorySite { get; set; }
        public string InventorySiteLocation { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Rate, quantities, amounts, percentages, dates and flags are all kept as text, so nothing
        /// here parses or validates them.
        /// </summary>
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
        /// Being a string, this holds any text rather than a true/false value.
        /// </summary>
        public string IsTaxIncluded { get; set; }
        /// <summary>
        /// Starts as null, because nothing here creates the object.
        /// </summary>
        public CustomFieldsEntity CustomFields { get; set; }

    }
}
