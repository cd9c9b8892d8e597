using System.Windows;
using System.Windows.Controls;

using GalaSoft.MvvmLight.Ioc;
using Dalteren.transactions.UI.WinUI.Model;
using Dalteren.transactions.UI.WinUI.Util;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Dalteren.transactions.BusinessLogic.POCOs;
using Dalteren.transactions.BusinessLogic;
using Telerik.Windows.Data;
using TransactionsPro.ViewModel;

namespace Dalteren.transactions.UI.WinUI.Controls
{
	/// <summary>
	/// Interaction logic for ImportStep2.xaml
	/// </summary>
	public partial class ImportStep2 : UserControl
    {
		/// <summary>
		/// Wizard step two carries no code-behind logic; its grid and data come from the XAML.
		/// </summary>
		public ImportStep2()
        {
			this.InitializeComponent();
		}
    }
}
