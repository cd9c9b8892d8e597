/*
 * Adds no members, so it carries only the settings inherited from TxnFilter.
 */
namespace ExportService.Filters
{
    public class InvoiceFilter : TxnFilter
    {
    }
}
