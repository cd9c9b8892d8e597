// Stand-in for Telerik's GridViewElementExportingEventArgs: one element (header, row or cell) a grid is about to export.
using System.ComponentModel;

namespace Telerik.Windows.Controls
{
    public class GridViewElementExportingEventArgs : CancelEventArgs
    {
        public object Context { get; set; }

        public object Value { get; set; }
    }
}
