/*
 * Keeps the footer's license details current from three sources: the service's subscription info
 * at construction, LicenseInfo messages from the messenger, and the service's OnChange event. The
 * event's sender must be a LicenseInfo, or the cast throws.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ApplicationFooterViewModel : ViewModelBaseEx
    {
        #region Fields

        LicenseInfo m_licenseInfo;

        #endregion

        public ApplicationFooterViewModel()
        {
            LicenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
            MessengerInstance.Register<LicenseInfo>(this, licenseInfo => LicenseInfo = licenseInfo);
            ServiceFactory.LicenseService.OnChange += (o, e) => 
            { 
                LicenseInfo = (LicenseInfo)o;
            };
        }

        public LicenseInfo LicenseInfo
        {
            get { return m_licenseInfo; }
            set
            {
                Set(() => LicenseInfo, ref m_licenseInfo, value);
                // Raising Info, Status and LicenseInfo after Set refreshes bindings even when the
                // same instance is assigned again, in which case Set alone raises nothing.
                RaisePropertyChanged(() => LicenseInfo.Info);
                RaisePropertyChanged(() => LicenseInfo.Status);
                RaisePropertyChanged(() => LicenseInfo);
            }
        }
    }
}
