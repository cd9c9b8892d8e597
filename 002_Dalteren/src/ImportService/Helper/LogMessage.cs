/*
 * Fixed debug log texts with no placeholders. Each value repeats its constant name in words, so
 * nothing is filled in at run time.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class LogMessage
    {
        /// <summary>
        /// Written exactly as shown, in lower case after the first word.
        /// </summary>
        public const string DEBUG_DUPLICATE_ROWNOORIGINALVALUE_EXCEPTION = "Debug duplicate rownooriginalvalue exception";
        public const string DEBUG_INVALID_IMPORT_RECORD_ONLY_EXECUTION_ERROR = "Debug invalid import record only execution error";
        public const string DEBUG_NAME_IS_EMPTY = "Debug name is empty";
        public const string DEBUG_NAME_ROW_NO_MESSAGEID = "Debug name row no messageid";
        public const string DEBUG_ROW_IN_BATCH_IS_BUILT = "Debug row in batch is built";
        public const string DEBUG_UPDATING = "Debug updating";
    }
}
