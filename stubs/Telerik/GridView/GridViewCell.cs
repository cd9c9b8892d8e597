// Stand-in for Telerik's GridViewCell: a grid's current cell and whether it is being edited.
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewCell : ContentControl
    {
        public bool IsInEditMode { get; set; }
    }
}
