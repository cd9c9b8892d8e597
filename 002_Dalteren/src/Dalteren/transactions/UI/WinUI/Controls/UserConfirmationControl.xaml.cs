/*
 * Code-behind for a confirmation user control; its constructor only loads the XAML-defined layout
 * and adds no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for UserConfirmationControl.xaml
    /// </summary>
    public partial class UserConfirmationControl : UserControl
    {
        public UserConfirmationControl()
        {
            InitializeComponent();                        
        }
    }
}
