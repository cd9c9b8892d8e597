namespace Dalteren.PRIVERIO
{

    /// <summary>
    ///     Invoice item
    /// </summary>
    public class FieldItem : FieldRefEntity
    {
        /// <summary>
        ///     Gets or sets a value indicating whether isGroup
        /// </summary>
        public bool isGroup { get; set; }
       
        /// <summary>
        ///     Gets or sets item rate
        /// </summary>
        public string Rate { get; set; }

        /// <summary>
        ///     Gets or sets item cost
        /// </summary>
        public string Cost { get; set; }

        /// <summary>
        ///     Gets or sets item description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///     Gets or sets item type
        /// </summary>
        public string ItemType { get; set; }

        /// <summary>
        ///     Gets or sets item sales tax code
        /// </summary>
        public string SalesTaxCode { get; set; }
    }
}
