namespace Dalteren.transactions.UI.WinUI
{
    /// <summary>
    /// Setting keys of the update check, and the migration option of a backup.
    /// </summary>
    public static class GlobalConstants
    {
        public static string SETTINGS_UPDATE_LAST_CHECK = "UpdateLastCheck";
        public static string SETTINGS_UPDATE_AUTO_CHECK = "UpdateAutoCheck";
        /// <summary>How dates are stored in the settings.</summary>
        public static string DATE_FORMAT_DB = "yyyy-MM-dd";
        /// <summary>The migration option a backup runs (Resources.MigrationStep1OpenTransactions): lists and open transactions.</summary>
        public static string BACKUP = "Open Transactions";
    }
}
