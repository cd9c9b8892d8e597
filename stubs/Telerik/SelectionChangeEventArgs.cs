// Stand-in for Telerik's SelectionChangeEventArgs: the rows added to and removed from a grid's selection.
using System.Collections.Generic;
using System.Windows;

namespace Telerik.Windows.Controls
{
    public class SelectionChangeEventArgs : RoutedEventArgs
    {
        public IList<object> AddedItems { get; set; } = new List<object>();

        public IList<object> RemovedItems { get; set; } = new List<object>();
    }
}
