// Stand-in for Telerik's LayoutControlGroup: a WPF StackPanel inside a RadLayoutControl.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class LayoutControlGroup : StackPanel
    {
    }
}
