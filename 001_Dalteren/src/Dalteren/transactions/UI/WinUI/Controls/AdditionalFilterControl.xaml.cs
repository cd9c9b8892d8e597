/*
 * Code-behind for a WPF user control that only loads its XAML layout in the constructor and
 * defines nothing else.
 */
using System.Windows.Controls;

using System.Windows;
using Telerik.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;


namespace Dalteren.transactions.UI.WinUI.Controls
{
	/// <summary>
	/// Interaction logic for AdditionalFilterControl.xaml
	/// </summary>
	public partial class AdditionalFilterControl : UserControl
	{
        public AdditionalFilterControl()
        {
            InitializeComponent();
        }
    }
}
