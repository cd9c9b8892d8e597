namespace Dalteren.transactions.UI.WinUI.Manager
{
    /// <summary>
    /// Names of the built-in mappings (and of a user's changed copy of one), the source system of
    /// the online mappings, and the mapping keys the field mapping treats specially.
    /// </summary>
    public static class MappingConstants
    {
        public static string RESERVED_MAPPING_QB = "Default Mapping";
        public static string RESERVED_MAPPING_QB_CUSTOM = "Default Mapping (Custom)";
        public static string RESERVED_MAPPING_QBO = "QBO Mapping";
        public static string RESERVED_MAPPING_QBO_CUSTOM = "QBO Mapping (Custom)";
        public static string RESERVED_MAPPING_NETSUITE = "NetSuite Mapping";
        public static string BUILT_IN_IIF_MAPPING = "IIF Mapping";
        public static string BUILT_IN_IIF_MAPPING_CUSTOM = "IIF Mapping (Custom)";

        /// <summary>The SourceSystem of the QBO mappings (MappingFactory).</summary>
        public static string NAME_QUICKBOOKS_ONLINE = "QBO";

        /// <summary>Custom-field keys begin with this, e.g. "CustomFields.Color".</summary>
        public static string CF_HEADER_PREFIX = "CustomFields.";
        public static string ACCOUNT_NAME_HEADER = "AccountName";
        public static string DISCOUNT_AMOUNT_HEADER = "DiscountAmount";
        public static string DISCOUNT_PERCENT_HEADER = "DiscountPercent";
        public static string SHIPPING_AMOUNT_HEADER = "ShippingAmount";
        public static string HANDLING_CHARGE_HEADER = "HandlingCharge";
    }
}
