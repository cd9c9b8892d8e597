/*
 * Code-behind for a user control whose constructor does nothing but load the layout defined in its
 * XAML.
 */
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class MigrationStep5 : UserControl
    {
        public MigrationStep5()
        {
            InitializeComponent();
        }
    }
}
