// Stand-in for Telerik's GridViewCheckBoxColumn: a column that shows its DataMemberBinding as a check box.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class GridViewCheckBoxColumn : GridViewDataColumn
    {
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (CellTemplate != null || DataMemberBinding == null)
                return base.GenerateElement(cell, dataItem);
            var box = new GridView.GridViewCheckBox { IsEnabled = IsEnabled };
            box.SetBinding(CheckBox.IsCheckedProperty, DataMemberBinding);
            return box;
        }
    }
}
