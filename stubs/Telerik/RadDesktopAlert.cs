// Stand-in for Telerik's RadDesktopAlert: a short notice with a header and content.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadDesktopAlert : ContentControl
    {
        public object Header { get; set; }

        public int ShowDuration { get; set; }
    }
}
