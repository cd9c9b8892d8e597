// Stand-in for Telerik's GridViewVirtualizingPanel: the panel that lays out a grid's rows.
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewVirtualizingPanel : VirtualizingStackPanel
    {
    }
}
