namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// The CSV variants differ only by the delimiter they use.
    /// </summary>
    public enum FileType
    {
        XLS,
        XLSX,
        CSV,
        CSV_PIPE,
        CSV_TAB,
        QIF,
        OFX,
        MS_ACCESS,
        IIF,
        TXT,
        ODS,
        QBO,
        QFX,
    }
}
