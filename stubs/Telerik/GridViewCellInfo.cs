// Stand-in for Telerik's GridViewCellInfo: a grid cell named by its item and column.
namespace Telerik.Windows.Controls
{
    public class GridViewCellInfo
    {
        public GridViewCellInfo(object item, GridViewColumn column)
        {
            Item = item;
            Column = column;
        }

        public object Item { get; }

        public GridViewColumn Column { get; }
    }
}
