// Stand-in for Telerik's GridViewColumnCollection: the columns of a RadGridView.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Telerik.Windows.Controls
{
    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        public void AddRange(IEnumerable<GridViewColumn> columns)
        {
            foreach (var column in columns)
                Add(column);
        }
    }
}
