/*
 * Code-behind whose constructor only loads the control's markup.
 */
namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class EmailSettingsControl
    {
        public EmailSettingsControl()
        {
            InitializeComponent();
        }
    }
}
