/*
 * Code-behind of a WPF user control; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class MigrationStep3 : UserControl
    {
        public MigrationStep3()
        {
            InitializeComponent();
        }
    }
}
