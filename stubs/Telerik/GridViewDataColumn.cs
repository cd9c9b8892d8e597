// Stand-in for Telerik's GridViewDataColumn: a column that shows the value its DataMemberBinding names.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewDataColumn : GridViewColumn
    {
        public BindingBase DataMemberBinding { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (CellTemplate != null || DataMemberBinding == null)
                return base.GenerateElement(cell, dataItem);
            var text = new TextBlock { IsEnabled = IsEnabled };
            text.SetBinding(TextBlock.TextProperty, DataMemberBinding);
            return text;
        }
    }
}
