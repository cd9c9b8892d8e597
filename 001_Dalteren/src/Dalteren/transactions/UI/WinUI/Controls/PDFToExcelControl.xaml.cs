using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for PDFToExcelControl.xaml; its buttons bind to PDFToExcelViewModel's commands.
    /// </summary>
    public partial class PDFToExcelControl : UserControl
    {
        public PDFToExcelControl()
        {
            InitializeComponent();
        }
    }
}
