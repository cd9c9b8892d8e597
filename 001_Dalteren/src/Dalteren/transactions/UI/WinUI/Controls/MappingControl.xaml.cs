/*
 * Code-behind for the mapping control with no logic of its own; the constructor only calls
 * InitializeComponent to build the UI declared in XAML.
 */
using GalaSoft.MvvmLight.Ioc;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for MappingControl.xaml
    /// </summary>
    public partial class MappingControl : UserControl
    {
        public MappingControl()
        {
            InitializeComponent();
        }
    }
}
