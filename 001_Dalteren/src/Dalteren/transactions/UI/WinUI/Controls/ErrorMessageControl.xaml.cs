using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    ///     Interaction logic for ErrorMessageControl.xaml
    /// </summary>
    public partial class ErrorMessageControl
    {
        /// <summary>
        /// The base class comes from the XAML partial declaration, which the Telerik using
        /// suggests.
        /// </summary>
        public ErrorMessageControl()
        {
            // Loads the XAML markup; the control adds no behaviour of its own.
            InitializeComponent();
        }
    }
}
