/*
 * Code-behind for a WPF user control that adds no logic beyond loading its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    ///     Interaction logic for EmailSettingsControl.xaml
    /// </summary>
    public partial class EmailSettingsControl : UserControl
    {
        public EmailSettingsControl()
        {
            // Builds the element tree declared in the matching XAML before the control is used.
            InitializeComponent();
        }
    }
}
