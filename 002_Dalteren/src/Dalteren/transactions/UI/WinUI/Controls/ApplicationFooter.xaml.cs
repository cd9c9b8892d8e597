/*
 * Supplies the link targets for a footer and handles clicks on them. The static properties read
 * addresses from the resource file, and their empty setters discard any assigned value, so a
 * binding that writes back has no effect. Link clicks open their target in the system's default
 * handler through Process.Start. The live-chat address is rebuilt on every read by adding system
 * details and subscription data as query parameters.
 */
using Dalteren.Common;
using System;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Navigation;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class ApplicationFooter
    {
        #region Constructors

        public ApplicationFooter()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// A new Uri is built on every read, and the Uri constructor throws UriFormatException if
        /// the resource text is not a valid absolute URI.
        /// </summary>
        public static Uri HomeWebsite
        {
            get { return new Uri(WinUI.Properties.Resources.HomeWebsite); }
            set { }
        }

        public static string SupportEmail
        {
            get { return WinUI.Properties.Resources.SupportEmail; }
            set { }
        }

        public static string Support
        {
            get { return WinUI.Properties.Resources.SupportWebsite; }
            set { }
        }

        public static string Blog
        {
            get { return WinUI.Properties.Resources.BlogWebsite; }
            set { }
        }

        public static string Terms
        {
            get { return WinUI.Properties.Resources.TermsWebsite; }
            set { }
        }

        public static string Security
        {
            get { return WinUI.Properties.Resources.SecurityWebsite; }
            set { }
        }

        public static string Privacy
        {
            get { return WinUI.Properties.Resources.PrivacyWebsite; }
            set { }
        }

        /// <summary>
        /// For example, a base address X gives "X?&amp;sp=...&amp;Status=...&amp;IsValid=...". The
        /// query always holds at least Status and IsValid, and each read repeats every system and
        /// license lookup.
        /// </summary>
        public static string LiveChat
        {
            get { return string.Format("{0}?{1}", WinUI.Properties.Resources.LiveChatURL, GetQueryStringForLiveChat()); }
            set { }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// AbsoluteUri needs an absolute e.Uri. Setting Handled stops the event from going on to
        /// other handlers once the link has been opened externally.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// Opens the purchase address from the resources in the same way and also marks the event
        /// handled.
        /// </summary>
        private void BuyNowClick(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(WinUI.Properties.Resources.BuyURL));
            e.Handled = true;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Builds the query in a fixed order, with system details first and then subscription
        /// fields. Every parameter starts with "&amp;", and each optional value is added only when
        /// it is non-null.
        /// </summary>
        private static string GetQueryStringForLiveChat()
        {
            var q = new StringBuilder();

            var systemInfo = new SystemInformation();

            // GetServicePack is called on the type, while the other system lookups go through the
            // systemInfo instance.
            var servicePack = SystemInformation.GetServicePack();
            if (servicePack != null) q.AppendFormat("&sp={0}", servicePack);

            var operatingSystemInfo = systemInfo.GetOperatingSystemInfo();
            if (operatingSystemInfo != null) q.AppendFormat("&osInfo={0}", operatingSystemInfo);

            var screenSize = systemInfo.GetScreenSize();
            if (screenSize != null) q.AppendFormat("&osInfo={0}", screenSize);

            var dotNetVersion = systemInfo.Get45PlusFromRegistry();
            if (dotNetVersion != null) q.AppendFormat("&dotNet={0}", dotNetVersion);

            // The query takes its subscription fields from the license service. Status and IsValid
            // have no null check and are always appended.
            var ret = ServiceFactory.LicenseService.GetSubscriptionInfo();
            if (ret.AppId != null) q.AppendFormat("&AppId={0}", ret.AppId);
            if (ret.TrialName != null) q.AppendFormat("&TrialName={0}", ret.TrialName);
            q.AppendFormat("&Status={0}", ret.Status);
            if (ret.Info != null) q.AppendFormat("&Info={0}", ret.Info);
            if (ret.LicReqContact != null) q.AppendFormat("&LicReqContact={0}", ret.LicReqContact);
            if (ret.BuyUrl != null) q.AppendFormat("&BuyUrl={0}", ret.BuyUrl);
            q.AppendFormat("&IsValid={0}", ret.IsValid);
            if (ret.TrialLeft != null) q.AppendFormat("&TrialLeft={0}", ret.TrialLeft);
            if (ret.EndsOn != null) q.AppendFormat("&EndsOn={0}", ret.EndsOn);
            if (ret.Quantity != null) q.AppendFormat("&Quantity={0}", ret.Quantity);
            if (ret.CompId != null) q.AppendFormat("&CompId={0}", ret.CompId);
            if (ret.CurrentCompId != null) q.AppendFormat("&CurrentCompId={0}", ret.CurrentCompId);
            if (ret.CustomCompId != null) q.AppendFormat("&CustomCompId={0}", ret.CustomCompId);
            if (ret.CurrentCustomCompId != null) q.AppendFormat("&CurrentCustomCompId={0}", ret.CurrentCustomCompId);
            if (ret.Version != null) q.AppendFormat("&Version={0}", ret.Version);
            if (ret.Sign != null) q.AppendFormat("&Sign={0}", ret.Sign);
            if (ret.ExpiredAt != null) q.AppendFormat("&ExpiredAt={0}", ret.ExpiredAt);

            return q.ToString();
        }

        #endregion
    }
}
