// Stand-in for Telerik's GridViewCheckBox: the check box a GridViewCheckBoxColumn shows in its cells.
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewCheckBox : CheckBox
    {
    }
}
