// Stand-in for Telerik's LinearAxis: a chart axis of numbers.
namespace Telerik.Windows.Controls
{
    public class LinearAxis : Axis
    {
    }
}
