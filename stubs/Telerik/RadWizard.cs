// Stand-in for Telerik's RadWizard: a WPF content control over its wizard pages.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadWizard : ContentControl
    {
        public ObservableCollection<WizardPage> WizardPages { get; } = new ObservableCollection<WizardPage>();

        public int SelectedPageIndex { get; set; }
    }
}
