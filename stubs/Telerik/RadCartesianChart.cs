// Stand-in for Telerik's RadCartesianChart: a WPF control that holds a horizontal and a vertical axis.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadCartesianChart : Control
    {
        public Axis HorizontalAxis { get; set; }

        public Axis VerticalAxis { get; set; }
    }
}
