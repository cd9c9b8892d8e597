/*
 * Pairs a column with a target column name, a formula type and two formula inputs; the constructor
 * sets nothing, so all properties start null.
 */
namespace Dalteren.transactions.UI.WinUI.Models
{
    public class EntityColumnMapping
    {
        #region Constructor
        public EntityColumnMapping()
        {

        }
        #endregion

        public EntityColumnItem EntityColumnItem { get; set; }
        public string ColumnName { get; set; }
        public FormulaType AdditionalDataType { get; set; }
        public string FormulaInput1 { get; set; }
        public string FormulaInput2 { get; set; }
    }
}
