/*
 * Code-behind for a WPF footer that exposes static link values read from the project's resources
 * and opens links in the system's default handler. The live-chat link is rebuilt on every read.
 * LiveChat joins the configured chat address with a query string from GetQueryStringForLiveChat,
 * which gathers operating system, screen and framework details from SystemInformation and
 * subscription details from the license service. Hyperlink clicks and the buy button both hand an
 * address to the shell and mark the event handled, so WPF does no navigation of its own.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Dalteren.Common;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    /// <summary>
    /// Interaction logic for ApplicationFooter.xaml
    /// </summary>
    public partial class ApplicationFooter : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ApplicationFooter()
        {
            InitializeComponent();
        }

        public static Uri HomeWebsite
        {
            // The Uri constructor throws if the resource text is not a well-formed absolute
            // address, so this getter fails instead of returning null.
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

        public static string Blog
        {
            get { return Properties.Resources.BlogWebsite; }
            set { }
        }

        public static string Terms
        {
            get { return Properties.Resources.TermsWebsite; }
            set { }
        }

        public static string Security
        {
            get { return Properties.Resources.SecurityWebsite; }
            set { }
        }

        public static string Privacy
        {
            get { return Properties.Resources.PrivacyWebsite; }
            set { }
        }

        public static string LiveChat
        {
            // A new string is built on each read, so every system and license lookup runs again
            // each time. For example, chat address C and query q give C?q.
            get { return string.Format("{0}?{1}", Properties.Resources.LiveChatURL, GetQueryStringForLiveChat()); }
            set { }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The shell launches the default program for the URI. Setting Handled stops the
            // hosting window from trying to navigate itself.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void BuyNowClick(object sender, RoutedEventArgs e)
        {
            // This takes the buy address from the resources, not from the license's BuyUrl, which
            // only goes into the chat query.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Properties.Resources.BuyURL));
            e.Handled = true;
        }

        private static string GetQueryStringForLiveChat()
        {
            // Pairs are appended in a fixed order. Only the service-pack pair has no leading
            // separator; every later pair carries one and is skipped entirely when its value is
            // null.
            var queryString = new StringBuilder();
            SystemInformation systemInformation = new SystemInformation();

            // GetServicePack is called on the type and needs no instance; the instance created
            // above serves the three lookups that follow.
            string servicePack = SystemInformation.GetServicePack();
            if (servicePack != null)
            {
                queryString.AppendFormat("servicePack={0}", servicePack);
            }

            string operatingSystem = systemInformation.GetOperatingSystemInfo();
            if (operatingSystem != null)
            {
                queryString.AppendFormat("&amp;version={0}", operatingSystem);
            }

            string windowSize = systemInformation.GetScreenSize();
            if (windowSize != null)
            {
                queryString.AppendFormat("&amp;Window Size={0}", windowSize);
            }

            string frameworkVersion = systemInformation.Get45PlusFromRegistry();
            if (frameworkVersion != null)
            {
                queryString.AppendFormat("&amp;Framework Ver={0}", frameworkVersion);
            }

            // The subscription is fetched once here, and every license pair below reads from that
            // same object.
            LicenseInfo licenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();

            if (licenseInfo.AppId != null)
            {
                queryString.AppendFormat("&amp;appId={0}", licenseInfo.AppId);
            }

            if (licenseInfo.TrialName != null)
            {
                queryString.AppendFormat("&amp;trial={0}", licenseInfo.TrialName);
            }
            // Status and validity are written unconditionally, so they appear even when the other
            // license values are missing. With all of those null, the license part is just the
            // status and valid pairs.
            queryString.AppendFormat("&amp;status={0}", licenseInfo.Status);

            if (licenseInfo.Info != null)
            {
                queryString.AppendFormat("&amp;info={0}", licenseInfo.Info);
            }

            if (licenseInfo.LicReqContact != null)
            {
                queryString.AppendFormat("&amp;contact={0}", licenseInfo.LicReqContact);
            }

            if (licenseInfo.BuyUrl != null)
            {
                queryString.AppendFormat("&amp;buyUrl={0}", licenseInfo.BuyUrl);
            }

            queryString.AppendFormat("&amp;valid={0}", licenseInfo.IsValid);

            if (licenseInfo.TrialLeft != null)
            {
                queryString.AppendFormat("&amp;left={0}", licenseInfo.TrialLeft);
            }

            if (licenseInfo.EndsOn != null)
            {
                queryString.AppendFormat("&amp;endsOn={0}", licenseInfo.EndsOn);
            }

            if (licenseInfo.Quantity != null)
            {
                queryString.AppendFormat("&amp;qty={0}", licenseInfo.Quantity);
            }

            if (licenseInfo.CompId != null)
            {
                queryString.AppendFormat("&amp;compId={0}", licenseInfo.CompId);
            }

            if (licenseInfo.CurrentCompId != null)
            {
                queryString.AppendFormat("&amp;currentCompId={0}", licenseInfo.CurrentCompId);
            }

            if (licenseInfo.CustomCompId != null)
            {
                queryString.AppendFormat("&amp;customCompId={0}", licenseInfo.CustomCompId);
            }

            if (licenseInfo.CurrentCustomCompId != null)
            {
                queryString.AppendFormat("&amp;currentCustomCompId={0}", licenseInfo.CurrentCustomCompId);
            }

            if (licenseInfo.Version != null)
            {
                queryString.AppendFormat("&amp;licenseVersion={0}", licenseInfo.Version);
            }

            if (licenseInfo.Sign != null)
            {
                queryString.AppendFormat("&amp;licensesign={0}", licenseInfo.Sign);
            }

            if (licenseInfo.ExpiredAt != null)
            {
                queryString.AppendFormat("&amp;licenseKey={0}", licenseInfo.ExpiredAt);
            }

            return queryString.ToString();
        }
    }
}
