/*
 * Names thirteen file formats, XLS 0 through QFX 12; most members carry a Description attribute
 * holding a lowercase extension text.
 */
namespace Dalteren.PRIVERIO
{
    public enum FileType
    {
        [System.ComponentModel.Description("xls")] XLS,
        [System.ComponentModel.Description("xlsx")] XLSX,
        [System.ComponentModel.Description("csv")] CSV,
        /// <summary>
        /// CSV_PIPE, CSV_TAB, QIF and OFX have no Description attribute, so reading that attribute
        /// by reflection returns null for these four.
        /// </summary>
        CSV_PIPE,
        CSV_TAB,
        QIF,
        OFX,
        [System.ComponentModel.Description("mdb")] MS_ACCESS,
        [System.ComponentModel.Description("iif")] IIF,
        [System.ComponentModel.Description("txt")] TXT,
        [System.ComponentModel.Description("ods")] ODS,
        [System.ComponentModel.Description("qbo")] QBO,
        [System.ComponentModel.Description("qfx")] QFX,
    }
}
