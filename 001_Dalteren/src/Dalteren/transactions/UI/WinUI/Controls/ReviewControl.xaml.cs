/*
 * Code-behind for a user control whose constructor only loads its XAML-defined layout.
 */
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class ReviewControl : UserControl
    {
        public ReviewControl()
        {
            InitializeComponent();
        }
    }
}
