// Stand-in for Telerik's WizardDirection: the way a RadWizard moves between pages.
namespace Telerik.Windows.Controls
{
    public enum WizardDirection
    {
        Forward,
        Backward
    }
}
