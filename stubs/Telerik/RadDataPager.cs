// Stand-in for Telerik's RadDataPager: holds the page size and index of a paged grid.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadDataPager : Control
    {
        public int PageSize { get; set; }

        public int PageIndex { get; set; }
    }
}
