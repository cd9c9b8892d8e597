/*
 * Code-behind for a user control whose constructor only loads its XAML-defined layout, with no
 * event handling in code.
 */
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class TaxMappingControl : UserControl
    {
        public TaxMappingControl()
        {
            this.InitializeComponent();

        }
    }
}
