/*
 * Code-behind for a user control that just loads its XAML layout.
 */
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class UPSStoreStep1 : UserControl
    {
        public UPSStoreStep1()
        {
            InitializeComponent();
        }
    }
}
