/*
 * Code-behind for a WPF user control; its constructor only loads the XAML layout, with no further
 * logic here.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for CheckForUpdateControl.xaml
    /// </summary>
    public partial class CheckForUpdateControl : UserControl
    {
        public CheckForUpdateControl()
        {
            InitializeComponent();
        }
    }
}
