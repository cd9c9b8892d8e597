/*
 * WPF dialog body that shows TextContent through bindings to itself and closes the RadWindow it
 * was given when its button is clicked.
 */
using System.Windows.Controls;

using System.Windows;
using Telerik.Windows.Controls;


namespace Dalteren.transactions.UI.WinUI.Controls
{
	/// <summary>
	/// Interaction logic for AlertControl.xaml
	/// </summary>
	public partial class AlertControl : UserControl
	{
        private RadWindow dialog = null;
        private string textContent = null;

        public string TextContent
        {
            get { return textContent; }
            set { textContent = value; }
        }

        public AlertControl(RadWindow dialog)
        {
            InitializeComponent();
            this.dialog = dialog;
            // Making the control its own data context lets the XAML bind directly to TextContent.
            this.DataContext = this;
        }
        void RadButton_Click(object sender, RoutedEventArgs e)
        {
            this.dialog.Close();
        }
    }
}
