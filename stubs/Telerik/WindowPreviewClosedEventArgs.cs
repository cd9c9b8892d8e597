// Stand-in for Telerik's WindowPreviewClosedEventArgs: raised before a RadWindow closes; Cancel keeps it open.
using System;

namespace Telerik.Windows.Controls
{
    public class WindowPreviewClosedEventArgs : EventArgs
    {
        public bool? Cancel { get; set; }

        public bool? DialogResult { get; set; }
    }
}
