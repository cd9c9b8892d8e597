/*
 * Code-behind for a user control that just loads its XAML layout.
 */
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class MigrationStep4 : UserControl
    {
        public MigrationStep4()
        {
            InitializeComponent();
        }
    }
}
