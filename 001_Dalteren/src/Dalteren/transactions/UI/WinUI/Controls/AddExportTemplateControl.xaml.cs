/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout; no other logic
 * is defined here.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
	/// <summary>
	/// Interaction logic for AddExportTemplateControl.xaml
	/// </summary>
	public partial class AddExportTemplateControl : UserControl
	{
        public AddExportTemplateControl()
        {
            InitializeComponent();
        }
    }	
}
