/*
 * Code-behind for the migration page: its constructor only loads the XAML, with no handlers of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.ViewModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.Wizard;

namespace Dalteren.transactions.UI.WinUI.Pages
{
    /// <summary>
    /// Interaction logic for MigrationPage.xaml
    /// </summary>
    public partial class MigrationPage
    {
        public MigrationPage()
        {
            InitializeComponent();
        }
    }
}
