/*
 * Code-behind for the first import step: the constructor loads the XAML, a hyperlink handler
 * starts a process for the clicked address, and a property exposes the learn-more address from the
 * resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for ImportStep1.xaml
    /// </summary>
    public partial class ImportStep1 : UserControl
    {
        public ImportStep1()
        {
            this.InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marks the request handled so the hyperlink's own navigation does not also run.
            e.Handled = true;
        }

        public string LINK_KNOW_MORE
        {
            get { return Properties.Resources.LearnMoreURL; }
            set { }
        }
    }
}
