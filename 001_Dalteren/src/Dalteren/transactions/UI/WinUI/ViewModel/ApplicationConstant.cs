namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Files an error report collects: the app-folder groups and extensions they are stored under
    /// (as ImportJob, DBHelper and JobLogger write them), and the report's sub folder (Type) for each.
    /// </summary>
    public static class ApplicationConstant
    {
        public static string History = "history";
        public static string Jobs = "JobLogs";
        public static string ConfigFileExtention = "bin";
        public static string TransactionHistoryFolder = "IMPORTSVCREFFILE";
        public static string TransactionFileExtention = "lite";
        public static string Logs = "log";
        public static string LogFileExtention = "txt";

        public static string HistoryMappingFile = "HistoryMapping";
        public static string HistoryFile = "History";
        public static string TransactionHistory = "TransactionHistory";
        public static string JobFile = "Job";
        public static string LogFile = "Log";
    }
}
