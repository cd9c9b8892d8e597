// Stand-in for Telerik's chart Marker: the element that shows one data point.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class Marker : ContentControl
    {
    }
}
