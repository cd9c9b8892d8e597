/*
 * Holds the folder name, file-name prefix, result-file suffix and user messages that the scheduled
 * folder import reads. Messages with placeholders are composite format strings, and {0} and {1}
 * are filled in argument order. Where a message has both, its wording puts the file first and the
 * entity second. Texts with no placeholder are used as they stand.
 */
namespace Dalteren.ExternalStore.Executor.Properties
{
    /// <summary>
    /// Folder names and messages of the scheduled folder import (ImportScheduleExecutor).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Same text as MESSAGE_ERROR but a separate constant, so changing the folder name leaves
        /// the message unchanged.
        /// </summary>
        internal const string ERROR_FOLDER_NAME = "Error";

        /// <summary>
        /// Files whose names start with this (open office lock files) are not imported.
        /// </summary>
        internal const string LISTENER_FOLDER_NAME = "~$";

        /// <summary>
        /// Appended to the imported file's base name for the result file beside it.
        /// </summary>
        internal const string RESULT_FILE_EXTENSION = "_Result.csv";

        /// <summary>
        /// Exactly one space character.
        /// </summary>
        internal const string SPACE = " ";

        internal const string MESSAGE_ERROR = "Error";

        /// <summary>
        /// Formatting with "Orders.csv" and "Invoice" gives "Import Schedule for Orders.csv file
        /// and Invoice entity starts".
        /// </summary>
        internal const string MESSAGE_SCHEDULE_START = "Import Schedule for {0} file and {1} entity starts";

        /// <summary>
        /// Pairs with MESSAGE_SCHEDULE_START and takes the same two arguments in the same order.
        /// </summary>
        internal const string MESSAGE_SCHEDULE_COMPLETED = "Import Schedule for {0} file and {1} entity ends";

        /// <summary>
        /// {0} is the name of what was not imported.
        /// </summary>
        internal const string MESSAGE_FOLDER_ACCESS = "No write permission on the import folder, {0} was not imported.";

        internal const string MESSAGE_IMPORT_FOLDER_NOT_EXIST = "The import folder does not exist.";

        /// <summary>
        /// Same message as MESSAGE_IMPORT_FOLDER_NOT_EXIST, with the folder name put in at {0}.
        /// </summary>
        internal const string MESSAGE_IMPORT_FOLDER_NOT_EXIST_WITH_FOLDERNAME = "The import folder {0} does not exist.";

        internal const string MESSAGE_IMPORT_FOLDER_NO_FILES = "The import folder has no file to import.";

        internal const string MESSAGE_QUICKBOOKSERVER_NOT_STARTED = "QuickBooks is not running or the company file could not be opened.";

        /// <summary>
        /// Takes the file and then the entity, like the start and end messages.
        /// </summary>
        internal const string MESSAGE_ERROR_CONNECTING_QUICKBOOK = "Import Schedule for {0} file and {1} entity could not connect to QuickBooks.";

        internal const string MESSAGE_ACTIVE_QUICKBOOK_ACCOUNT_WRONG = "The open company file is not the one of this schedule.";

        /// <summary>
        /// Takes the same two arguments as MESSAGE_ERROR_CONNECTING_QUICKBOOK.
        /// </summary>
        internal const string MESSAGE_ERROR_SWITCHING_QUICKBOOK = "Import Schedule for {0} file and {1} entity stopped: another company file is open.";

        internal const string MESSAGE_UNABLE_FIND_SHEET = "No sheet was found in the file.";

        internal const string MESSAGE_PARSE_HEADERS_FAILED = "The column headers of the file could not be read.";

        /// <summary>
        /// {0} is the name of the missing column.
        /// </summary>
        internal const string MESSAGE_IMPORT_FILE_NOT_CONTAINS_COLUMN = "The file has no column {0}.";

        internal const string MESSAGE_PARSE_ENTITIES_FAILED = "The records of the file could not be read.";

        internal const string MESSAGE_WARNING_QUICKBOOK_BREAK = "The connection to QuickBooks ended during the import.";

        /// <summary>
        /// Unlike MESSAGE_WARNING_QUICKBOOK_BREAK, this text also says the file stays in place for
        /// a later run.
        /// </summary>
        internal const string MESSAGE_RESULT_CONFIRMATION_QBTERMINATED = "The connection to QuickBooks ended; the file stays in the folder for the next run.";

        /// <summary>
        /// {0} is the success count and {1} the failure count, so 12 and 3 give "12 records
        /// imported, 3 failed.".
        /// </summary>
        internal const string MESSAGE_SUCCESS_ERROR_COUNT = "{0} records imported, {1} failed.";

        internal const string MESSAGE_DUPLICATE_FILE_SKIP = "The file was imported before and has been skipped.";
    }
}
