/*
 * Code-behind for a help panel that passes hyperlink requests to the operating system, so linked
 * pages open outside the application.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;
namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for GuideHelpControl.xaml
    /// </summary>
    public partial class GuideHelpControl : UserControl
    {
        
        public GuideHelpControl()
        {
            InitializeComponent();
        }
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The absolute URI string is handed to the shell to open.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops it from routing further, so no enclosing navigation
            // host acts on it.
            e.Handled = true;
        }
    }
}
