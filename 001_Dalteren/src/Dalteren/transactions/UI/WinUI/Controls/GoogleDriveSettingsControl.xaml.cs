/*
 * Code-behind for a control class that only loads its XAML-defined content; no base type is
 * declared here.
 */
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    ///     Interaction logic for GoogleDriveSettingsControl.xaml
    /// </summary>
    public partial class GoogleDriveSettingsControl
    {
        public GoogleDriveSettingsControl()
        {
            // Creates the controls and bindings declared in the XAML.
            InitializeComponent();
        }
    }
}
