// Stand-in for Telerik's GridViewColumn: a WPF DataGrid template column.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class GridViewColumn : DataGridTemplateColumn
    {
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// IsFilterable is only stored here, while Telerik's column shows or hides its filtering
        /// control by it.
        /// </summary>
        public bool IsFilterable { get; set; } = true;

        public bool IsSortable
        {
            get => CanUserSort;
            set => CanUserSort = value;
        }

        public string UniqueName { get; set; }

        public string Name { get; set; }

        public DataTemplate CellEditTemplate
        {
            get => CellEditingTemplate;
            set => CellEditingTemplate = value;
        }

        public bool IsVisible
        {
            get => Visibility == Visibility.Visible;
            set => Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var element = base.GenerateElement(cell, dataItem);
            element.IsEnabled = IsEnabled;
            return element;
        }
    }
}
