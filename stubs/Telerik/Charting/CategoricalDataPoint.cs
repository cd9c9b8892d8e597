// Stand-in for Telerik's CategoricalDataPoint: one chart point and the data item it shows.
namespace Telerik.Charting
{
    public class CategoricalDataPoint
    {
        public object DataItem { get; set; }
    }
}
