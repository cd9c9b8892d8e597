/*
 * Fixed log texts with no placeholders, so each is written exactly as spelled here.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class CommonLogMessages
    {
        public const string BuildSucessfully = "Build sucessfully";
        public const string ContainsError = "Contains error";
        public const string CreateQuickBooksEntity = "Create quick books entity";
        public const string ListAlreadyExistEntityType = "List already exist entity type";
        public const string NameIsBlank = "Name is blank";
        /// <summary>
        /// Plain text with no row number in it, so any row detail has to be logged separately.
        /// </summary>
        public const string RowDataDuplicated = "Row data duplicated";
    }
}
