// Stand-in for Telerik's GridViewScrollViewer: the scroll viewer of a grid.
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewScrollViewer : ScrollViewer
    {
    }
}
