// Stand-in for Telerik's WizardPage: a WPF content control.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class WizardPage : ContentControl
    {
    }
}
