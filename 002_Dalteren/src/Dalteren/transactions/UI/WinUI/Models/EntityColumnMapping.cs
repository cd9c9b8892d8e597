namespace Dalteren.transactions.UI.WinUI.Models
{
    /// <summary>
    /// Links one entity column to a source column and an optional formula.
    /// </summary>
    public class EntityColumnMapping
    {
        /// <summary>
        /// Column name (for column section of GUI Wizard)
        /// </summary>
        public EntityColumnItem EntityColumnItem { get; set; }

        public string ColumnName { get; set; }
        public FormulaType AdditionalDataType { get; set; }

        /// <summary>
        /// Formula arguments; which are used depends on AdditionalDataType.
        /// </summary>
        public string FormulaInput1 { get; set; }
        public string FormulaInput2 { get; set; }
    }
}
