using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren
{
    /// <summary>
    /// Names, formats and statuses the app's grids, migration processors and records read.
    /// </summary>
    public static class AppConstants
    {
        public static string Colon = ":";

        public static string CSV_FILE_EXTENSION = ".csv";
        public static string XLS_FILE_EXTENSION = ".xlsx";
        /// <summary>{0} is the file extension, e.g. ".csv".</summary>
        public static string GRID_FILE_FILTER = "Files (*{0})|*{0}";
        public static string INVALID_SHEET_NAME = "Invalid";

        // The entity property holding the custom fields, its column, and the mapping-key prefix.
        public static string CUSTOM_FIELDS = "CustomFields";
        public static string COL_CUSTOMFIELDS = "Custom Fields";
        public static string CUSTOM_FIELDS_PREFIX = "customfields.";

        /// <summary>One CSV per entity type in the migration folder, e.g. "ItemPayment.csv".</summary>
        public static string MIGRATION_FILE_FORMAT = "{0}.csv";
        public static string OPEN_PURCHASE_ORDER = "Open Purchase Order";

        /// <summary>The status the polling service reports for a finished job.</summary>
        public static string JOB_STATUS_COMPLETED = "COMPLETED";
        /// <summary>What QBSessionManager.OpenQBConnection answers once a session is open.</summary>
        public static string QB_CONNECTED = Common.Constants.QB_CONN_STATUS_OPEN;
        public static string QB_OPENED = "Opened";

        public static string PDF_FILE_CONVERSION_URL => Settings.Default.PDF2ExcelURI;
    }
}
