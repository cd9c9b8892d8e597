// Stand-in for Telerik's DialogParameters: what a predefined RadWindow dialog shows and whom it tells when closed.
using System;

namespace Telerik.Windows.Controls
{
    public class DialogParameters
    {
        public object Header { get; set; }

        public object Content { get; set; }

        public object OkButtonContent { get; set; }

        public object CancelButtonContent { get; set; }

        public EventHandler<WindowClosedEventArgs> Closed { get; set; }
    }
}
