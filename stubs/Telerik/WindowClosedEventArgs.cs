// Stand-in for Telerik's WindowClosedEventArgs: the answer of a closed dialog.
using System;

namespace Telerik.Windows.Controls
{
    public class WindowClosedEventArgs : EventArgs
    {
        public bool? DialogResult { get; set; }

        public string PromptResult { get; set; }
    }
}
