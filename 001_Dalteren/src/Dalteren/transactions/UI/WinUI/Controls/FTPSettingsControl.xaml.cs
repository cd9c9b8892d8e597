using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    ///     Interaction logic for FTPSettingsControl.xaml
    /// </summary>
    public partial class FTPSettingsControl
    {
        /// <summary>
        /// Base class taken from the XAML partial; settings are bound there, with no code-behind
        /// logic.
        /// </summary>
        public FTPSettingsControl()
        {
            InitializeComponent();
        }
    }
}
