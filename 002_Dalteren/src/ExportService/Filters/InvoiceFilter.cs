/*
 * Adds no members of its own; everything comes from TxnFilter.
 */
namespace ExportService.Filters
{
    public class InvoiceFilter : TxnFilter
    {
    }
}
