/*
 * A named, described value used as a column mapping's formula type.
 */
namespace Dalteren.transactions.UI.WinUI.Models
{
    public class FormulaType
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
