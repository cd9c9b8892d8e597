using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for MigrationPage.xaml
    /// </summary>
    public partial class MigrationPage : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MigrationPage"/> class.
        /// </summary>
        public MigrationPage()
        {
            // The migration wizard is declared fully in XAML, so this page has no code-behind
            // logic.
            this.InitializeComponent();
        }
    }
}
