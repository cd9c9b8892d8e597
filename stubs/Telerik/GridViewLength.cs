// Stand-in for Telerik's GridViewLength: the widths a grid column takes.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public static class GridViewLength
    {
        public static DataGridLength SizeToHeader => DataGridLength.SizeToHeader;
    }
}
