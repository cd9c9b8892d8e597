/*
 * Names four file formats; XML is 0 and therefore the default value.
 */
namespace Dalteren.transactions.UI.WinUI.Models
{
    public enum FileFormat
    {
        XML, 
        JSON,
        CSV,
        EXCEL
    }
}
