/*
 * Code-behind for the warning list control; its constructor just loads the XAML and adds nothing
 * else.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for WarningListControl.xaml
    /// </summary>
    public partial class WarningListControl : UserControl
    {
        public WarningListControl()
        {
            this.InitializeComponent();
        }
    }
}
