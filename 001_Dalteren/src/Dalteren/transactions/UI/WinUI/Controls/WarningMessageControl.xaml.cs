/*
 * Code-behind for the warning message control; its constructor only loads the XAML, with no other
 * logic here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for WarningMessageControl.xaml
    /// </summary>
    public partial class WarningMessageControl : UserControl
    {
        public WarningMessageControl()
        {
            this.InitializeComponent();
        }
    }
}
