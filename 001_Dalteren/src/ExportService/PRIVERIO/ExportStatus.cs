/*
 * Names two export outcomes; Exported is 0, so an unset status reads as Exported.
 */
namespace ExportService.PRIVERIO
{
    public enum ExportStatus
    {
        Exported,
        Failed
    }
}
