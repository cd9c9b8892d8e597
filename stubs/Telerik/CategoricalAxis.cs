// Stand-in for Telerik's CategoricalAxis: a chart axis of categories.
namespace Telerik.Windows.Controls
{
    public class CategoricalAxis : Axis
    {
    }
}
