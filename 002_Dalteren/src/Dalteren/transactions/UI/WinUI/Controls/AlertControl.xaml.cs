/*
 * Shows text in a dialog: the control exposes TextContent for binding, and its button closes the
 * RadWindow passed to the constructor.
 */
using System.Windows;
using Dalteren.Common;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class AlertControl
    {
        #region Constructors

        public AlertControl(RadWindow dialog)
        {
            InitializeComponent();
            this.dialog = dialog;
            // Making the control its own DataContext lets its markup bind to TextContent directly.
            DataContext = this;
        }

        #endregion

        #region Event Handlers

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            dialog.Close();
        }

        #endregion

        #region Properties

        public string TextContent { get; set; }

        #endregion

        private readonly RadWindow dialog;
    }
}
