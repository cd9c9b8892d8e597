using Dalteren.Common;

namespace BravoBex
{
    /// <summary>
    /// The argument keys of the console importer and the messages it logs when an argument is wrong.
    /// </summary>
    public class ConsoleConstants
    {   
        // Argument keys, typed as "-key value"
        public const string DalteRenOperation = "o";
        public const string EntityName = "e";
        public const string ParameterMapping = "m";
        public const string ParameterMappingFile = "mapping";
        public const string ParameterDataFile = Constants.PARAM_NAME_DALTEREN_FILE;
        public const string Folder = Constants.PARAM_NAME_ROOT_FOLDER_PATH;
        public const string ParameterSheet = "sheetName";
        public const string ShowUI = "ui";
        public const string ParameterUISetting = "s";

        public const string OperationImport = "import";
        public const string XlsxFile = ".xlsx";
        public const string xlsFile = ".xls";

        /// <summary>The help text, an embedded resource of BravoBex.</summary>
        public const string CommandDiscriptionPath = "BravoBex.Resources.CommandDiscription.txt";

        // Messages; {0} and {1} are argument keys or a file path
        public const string InvalidParameter = "The argument -{0} is missing.";
        public const string InvalidParameters = "One of the arguments -{0} or -{1} is required.";
        public const string InvalidOperation = "Unknown operation: only import is supported.";
        public const string InvalidEntity = "Unknown entity.";
        public const string InvalidMapping = "No mapping of that name for the entity.";
        public const string InvalidFile = "The file {0} does not exist or is not valid.";
        public const string InvalidSheet = "The sheet was not found in the file.";
    }
}
