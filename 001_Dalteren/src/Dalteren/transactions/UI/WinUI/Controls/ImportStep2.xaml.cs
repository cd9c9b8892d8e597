/*
 * Code-behind for the second import step that adds no behavior of its own; its constructor only
 * loads the control's XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

using GalaSoft.MvvmLight.Ioc;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Controls
{
	/// <summary>
	/// Interaction logic for ImportStep2.xaml
	/// </summary>
	public partial class ImportStep2 : UserControl
    {
		public ImportStep2()
        {
			this.InitializeComponent();
		}
    }
}
