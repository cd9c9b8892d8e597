// Stand-in for Telerik's GridViewRow: the row container a RadGridView makes for each item.
namespace Telerik.Windows.Controls.GridView
{
    public class GridViewRow : GridViewRowItem
    {
    }
}
