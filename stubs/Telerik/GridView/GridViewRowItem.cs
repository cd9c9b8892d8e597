// Stand-in for Telerik's GridViewRowItem: a grid row, whose Cells are the row's cells.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewRowItem : DataGridRow
    {
        public IList<DataGridCell> Cells => this.ChildrenOfType<DataGridCell>().ToList();
    }
}
