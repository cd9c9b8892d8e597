/*
 * qbXML element names for the fields of a charge request. They are kept as exact strings because
 * XML element names are case-sensitive. Names ending in Ref are reference elements.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class LingoMapStatementCharge
    {
        public const string elementNameARAccount = "ARAccountRef";
        public const string elementNameAmount = "Amount";
        public const string elementNameBilledDate = "BilledDate";
        public const string elementNameDescription = "Description";
        /// <summary>
        /// DueDate and BilledDate are separate elements.
        /// </summary>
        public const string elementNameDueDate = "DueDate";
        public const string elementNameInventorySite = "InventorySiteRef";
        public const string elementNameInventorySiteLocation = "InventorySiteLocationRef";
        public const string elementNameItem = "ItemRef";
        /// <summary>
        /// Holds the element name only; the option values are not listed here.
        /// </summary>
        public const string elementNameOptionForPriceRuleConflict = "OptionForPriceRuleConflict";
        /// <summary>
        /// Quantity, Rate and Amount are three distinct elements.
        /// </summary>
        public const string elementNameQuantity = "Quantity";
        public const string elementNameRate = "Rate";
        public const string elementNameTxnID = "TxnID";
        public const string elementNameUnitOfMeasure = "UnitOfMeasure";
    }
}
