/*
 * Holds log message templates with named placeholders such as {RowNumber}. string.Format throws
 * FormatException on these, so they suit only a formatter that fills placeholders by name.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class LogMessageCode
    {
        public const string BUILDING_ENTITY = "Building entity";
        public const string ITEM_ALREADY_EXIST_INQBO = "{Id}, record Found: {RowNumber}";
        public const string PRIVERIO_ENTITY_BUILD_SUCCESS = "{Row} Success";
        public const string ROW_ALREADY_PRESENT_NO_ACTION_REQUIRED = "Row:{RowNumber} Validation failed. Duplicate list found with the same name in deactive status";
        public const string ROW_IS_THE_PARENT_OF_ALL_SUBSEQUENT_CHILD_ROWS = "{Row} Validation failed. Id is missing";
        public const string SKIPPING_ROW = "Row:{RowNumber} Error Count:{ExecutionErrorsCount}";
    }
}
