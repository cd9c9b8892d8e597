/*
 * Code-behind for a WPF user control that only loads its XAML-defined content.
 */
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    ///     Interaction logic for ImportScheduleControl.xaml
    /// </summary>
    public partial class ImportScheduleControl : UserControl
    {
        public ImportScheduleControl()
        {
            // No DataContext is set here, so WPF inherits it from the containing element unless
            // the XAML assigns one.
            InitializeComponent();
        }
    }
}
