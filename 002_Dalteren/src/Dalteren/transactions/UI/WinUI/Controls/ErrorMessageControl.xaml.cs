/*
 * Code-behind whose constructor only loads the control's markup through InitializeComponent and
 * adds no behaviour.
 */
using Dalteren.Common;
using Telerik.Windows.Controls.GridView;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class ErrorMessageControl
    {
        #region Constructors

        public ErrorMessageControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
