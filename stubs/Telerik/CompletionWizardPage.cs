// Stand-in for Telerik's CompletionWizardPage: the last page of a RadWizard.
namespace Telerik.Windows.Controls
{
    public class CompletionWizardPage : WizardPage
    {
    }
}
