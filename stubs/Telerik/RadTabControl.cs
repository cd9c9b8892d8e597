// Stand-in for Telerik's RadTabControl: a WPF TabControl.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadTabControl : TabControl
    {
    }
}
