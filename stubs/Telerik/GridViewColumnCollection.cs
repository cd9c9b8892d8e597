// Stand-in for Telerik's GridViewColumnCollection: the columns of a RadGridView.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Telerik.Windows.Controls
{
    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        public GridViewColumn this[string uniqueName] => this.FirstOrDefault(c => c.UniqueName == uniqueName);

        public void AddRange(IEnumerable<GridViewColumn> columns)
        {
            foreach (var column in columns)
                Add(column);
        }
    }
}
