/*
 * Code-behind for a control class that only loads its XAML-defined content; no base type is
 * declared here.
 */
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    ///     Interaction logic for MigrationPreferencesControl.xaml
    /// </summary>
    public partial class MigrationPreferencesControl
    {
        public MigrationPreferencesControl()
        {
            // Builds the element tree declared in the matching XAML.
            InitializeComponent();
        }
    }
}
