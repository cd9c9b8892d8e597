// Stand-in for Telerik's RadLayoutControl: a WPF StackPanel of layout groups.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadLayoutControl : StackPanel
    {
    }
}
