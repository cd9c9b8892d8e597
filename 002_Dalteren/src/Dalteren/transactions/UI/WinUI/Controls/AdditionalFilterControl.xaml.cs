/*
 * Code-behind whose constructor only loads the control's markup through InitializeComponent and
 * adds no behaviour.
 */
using Dalteren.Common;
using System.Windows;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class AdditionalFilterControl
    {
        #region Constructors

        public AdditionalFilterControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
