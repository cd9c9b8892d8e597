/*
 * The constructor only calls InitializeComponent to build the control from its markup and adds no
 * logic.
 */
using Dalteren.Common;
using System.Windows;
using Telerik.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class AddExportTemplateControl
    {
        #region Constructors

        public AddExportTemplateControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
