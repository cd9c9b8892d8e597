/*
 * Code-behind for a WPF user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    ///     Interaction logic for ImportAuditControl.xaml
    /// </summary>
    public partial class ImportAuditControl : UserControl
    {
        public ImportAuditControl()
        {
            // Builds the declared element tree.
            InitializeComponent();
        }
    }
}
