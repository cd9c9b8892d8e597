/*
 * Holds the XML names the import reads from the host's customer responses (add, modify and
 * returned records) as named string constants.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class ElementConstants
    {
        public const string CURRENCY_REF = "CurrencyRef";
        public const string CUSTOMER_ADD_RES_ELEMENT = "CustomerAddRs";
        public const string CUSTOMER_MOD_RES_ELEMENT = "CustomerModRs";
        public const string CUSTOMER_RET_ELEMENT = "CustomerRet";
        public const string LIST_ID_ELEMENT = "ListID";
        /// <summary>
        /// Names an attribute, not an element, though it sits among element names.
        /// </summary>
        public const string STATUS_CODE_ATTRIBUTE = "statusCode";
    }
}
