// Stand-in for Telerik's chart Axis: the base of a chart's axes.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public abstract class Axis : Control
    {
    }
}
