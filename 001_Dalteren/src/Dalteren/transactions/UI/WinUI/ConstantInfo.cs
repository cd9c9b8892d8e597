namespace Dalteren.transactions.UI.WinUI
{
    /// <summary>
    /// Formats of the ids the app gives its records.
    /// </summary>
    public static class ConstantInfo
    {
        /// <summary>A history record's job id is the time it starts, e.g. "20240131235959".</summary>
        public static string HISTORY_JOBID_FORMAT = "yyyyMMddHHmmss";
    }
}
