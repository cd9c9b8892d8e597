/*
 * Code-behind for a WPF about panel. It exposes static properties that read the home website,
 * support email and support website from the project's resources, and it opens clicked hyperlinks
 * outside the application.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;

namespace Dalteren.transactions.UI.WinUI.Controls
{
	/// <summary>
	/// Interaction logic for AboutControl.xaml
	/// </summary>
	public partial class AboutControl : UserControl
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public AboutControl()
		{
			InitializeComponent();
		}

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The shell opens the absolute URI in its default program. Marking the event handled
            // stops WPF from trying to navigate on its own.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        public static Uri HomeWebsite
        {
            get { return new Uri(Properties.Resources.HomeWebsite); }
            set { }
        }

        public static string SupportEmail
        {
            get { return Properties.Resources.SupportEmail; }
            set { }
        }

        public static string Support
        {
            get { return Properties.Resources.SupportWebsite; }
            set { }
        }
    }
}
