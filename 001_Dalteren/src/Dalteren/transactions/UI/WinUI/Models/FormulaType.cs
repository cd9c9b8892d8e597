/*
 * Plain data pairing a formula name with its description.
 */
namespace Dalteren.transactions.UI.WinUI.Models
{
    public class FormulaType
    {
        public string Name { get; set; }
        public string Description { get; set; }

        public FormulaType()
        {

        }
    }
}
