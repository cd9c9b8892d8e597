/*
 * Keeps the footer's license details current. It loads the subscription info at construction, then
 * replaces it whenever a LicenseInfo message arrives on the messenger or the license service
 * raises OnChange.
 */
using System;
using Dalteren.Common;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ApplicationFooterViewModel : ViewModelBaseEx
    {
        public ApplicationFooterViewModel()
        {
            LicenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
            this.MessengerInstance.Register<LicenseInfo>(this, LicenseInfoUpdated);
            ServiceFactory.LicenseService.OnChange += new EventHandler<LicenseService.LicenseEventArgs>(LicenseService_OnChange);
        }

        // license info
        private LicenseInfo m_licenseInfo = null;
        public LicenseInfo LicenseInfo
        {
            get { return m_licenseInfo; }
            set
            {
                Set(() => LicenseInfo, ref m_licenseInfo, value);
                // Also raises notifications named Info and Status so that bindings to those nested
                // values refresh, then raises LicenseInfo once more.
                RaisePropertyChanged(() => LicenseInfo.Info);
                RaisePropertyChanged(() => LicenseInfo.Status);
                RaisePropertyChanged(() => LicenseInfo);
            }
        }

        private void LicenseInfoUpdated(LicenseInfo licenseInfo)
        {
            this.LicenseInfo = licenseInfo;
        }

        private void LicenseService_OnChange(object sender, LicenseService.LicenseEventArgs e)
        {
            // The event's sender is taken as the new license info; a sender of any other type
            // makes this cast throw InvalidCastException.
            this.LicenseInfo = (LicenseInfo)sender;
        }
    }
}
