/*
 * Debug log texts; those with placeholders are composite format strings.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class DebugMessage
    {
        public const string D135996_VEHICLE_REF = "Vehicle ref";
        /// <summary>
        /// The end message of the pair with D69999_BUILD_FIELD_MSG; both take the job in {0}.
        /// </summary>
        public const string D69999_BUILD_FIELD_END_MSG = "Completing to Retrieve ShippingDiscounts SalesLines For - {0} ImportJob";
        public const string D69999_BUILD_FIELD_MSG = "Retrieving ShippingDiscounts SalesLines For - {0} ImportJob";
        public const string D69999_TEMPLATE_REF = "Template ref";
        /// <summary>
        /// {0} goes inside the brackets after "terms" and {1} after "for".
        /// </summary>
        public const string D84997_INSERT_EXCEPTION = "Error processing terms[{0}] for {1}";
        public const string D84998_FETCH_EXCEPTION = "Error processing query response";
        public const string D84999_TERM_REF = "Term ref";
    }
}
