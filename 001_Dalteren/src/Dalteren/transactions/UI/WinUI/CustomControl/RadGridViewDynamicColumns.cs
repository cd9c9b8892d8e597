/*
 * Builds a RadGridView's columns from a DataTable set on the ItemSourceDataTable dependency
 * property. On each change, the callback drops every grid column after the first. It then adds one
 * unsortable, unfilterable data column for each table column from index 1 on and disables the
 * first of them. Finally it binds the grid to the table's DefaultView. A null table clears
 * ItemsSource and leaves the columns as they are.
 */
using System.Data;
using Telerik.Windows.Controls;
using System.Windows;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.CustomControl
{
    public class RadGridViewDynamicColumns : RadGridView
    {


        public static DependencyProperty ItemSourceDataTableProperty = DependencyProperty.Register(
            "ItemSourceDataTable", typeof(DataTable), typeof(RadGridViewDynamicColumns),new FrameworkPropertyMetadata(null, OnItemSourceDataTableChanged));

        public DataTable ItemSourceDataTable
        {
            get { return (DataTable)GetValue(ItemSourceDataTableProperty); }
            set { SetValue(ItemSourceDataTableProperty, value); }
        }

        private static void OnItemSourceDataTableChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var radGridView = target as RadGridView;
            var dataTable = e.NewValue as DataTable;
            if (e.NewValue != null)
            {
                // Counting down to index 1 keeps the grid's column 0. Removing from the end also
                // means no removal shifts an index the loop still has to reach.
                for (int i = radGridView.Columns.Count - 1; i > 0; i--)
                {
                    radGridView.Columns.RemoveAt(i);
                }
                // Table column 0 gets no grid column. With table columns A, B and C, the grid
                // gains B and C, each bound by column name, and B is disabled.
                for (int i = 1; i < dataTable.Columns.Count; i++)
                {
                    var dtColumn = dataTable.Columns[i];
                    GridViewColumn column = new GridViewDataColumn { Header = dtColumn.ColumnName, DataMemberBinding = new Binding(dtColumn.ColumnName), IsFilterable = false, IsSortable = false };
                    if (i == 1)
                    {
                        column.IsEnabled = false;
                    }
                    radGridView.Columns.Add(column);
                }
                ((target as RadGridView)).ItemsSource = ((e.NewValue as DataTable)).DefaultView;
            }
            else
            {
                ((target as RadGridView)).ItemsSource = null;
            }
        }
        static RadGridViewDynamicColumns()
        {
            // Makes the control look up a default style keyed by its own type instead of by
            // RadGridView's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadGridViewDynamicColumns),
                new FrameworkPropertyMetadata(typeof(RadGridViewDynamicColumns)));
        }

        public RadGridViewDynamicColumns()
        {
        }

    }
}
