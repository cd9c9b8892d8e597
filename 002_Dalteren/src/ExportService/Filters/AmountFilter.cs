/*
 * Pairs a comparison operator with an amount, both kept as unparsed strings.
 */
namespace ExportService.Filters
{
    public class AmountFilter
    {
        public string Operator { get; set; }
        public string Amount { get; set; }

        public AmountFilter() { }

        public AmountFilter(string op, string amount)
        {
            Operator = op;
            Amount = amount;
        }
    }
}
