// Stand-in for Telerik's RadTabItem: a WPF TabItem.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadTabItem : TabItem
    {
    }
}
