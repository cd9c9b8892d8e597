/*
 * Code-behind for a WPF user control; the constructor only loads the XAML layout and nothing else
 * is defined here.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
	/// <summary>
	/// Interaction logic for AuditControl.xaml
	/// </summary>
    public partial class AuditControl : UserControl
    {
        public AuditControl()
        {
            InitializeComponent();
        }
    }
}
