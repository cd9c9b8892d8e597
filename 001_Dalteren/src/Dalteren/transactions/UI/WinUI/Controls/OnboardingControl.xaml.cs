/*
 * Code-behind for a user control that only builds its XAML-defined visual tree.
 */
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class OnboardingControl : UserControl
    {
        public OnboardingControl()
        {
            this.InitializeComponent();
        }
    }
}
