/*
 * Code-behind for a WPF user control whose constructor only calls InitializeComponent to build the
 * layout declared in the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Dalteren.transactions.UI.WinUI.Manager;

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
