// Stand-in for Telerik's WizardPage: a WPF content control with a header and the template of its footer.
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class WizardPage : ContentControl
    {
        public object Header { get; set; }

        public DataTemplate FooterTemplate { get; set; }
    }
}
