/*
 * Asks an update server whether a newer edition exists for this installation. Both queries take
 * the app id and version from the license service's subscription info and fetch an UpdateInfo
 * through the shared HTTP service. They return it only when it names an upgrade edition, and
 * return null otherwise. Start, Close and Shutdown do nothing, so the queries work only once
 * ServiceFactory.Init has created the license and HTTP services.
 */
using System;
using System.Windows;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace Dalteren.Common
{
    public class AppUpdateService : IBaseService
    {
        static SystemLogger LOG = SystemLogger.getLogger(typeof(AppUpdateService));

        public void Close()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateInfo GetReleaseNotes()
        {
            if (LOG.IsDebugEnabled)
                LOG.Debug(SystemLogger.MSG_PROC_START, new object[] { "GetReleaseNotes", "GetReleaseNotes" });
                        
            var info = ServiceFactory.LicenseService.GetSubscriptionInfo();
            // The appId and version values of the template are replaced by exact text match,
            // including the trailing spaces after the version, so the template literal and the
            // strings passed to Replace must stay identical.
            var url = "https://updates.example/update/edition/get?appId=AAAAJAAAACQAAAAk&version=3.1.3.0    ".Replace("AAAAJAAAACQAAAAk", info.AppId).Replace("3.1.3.0    ", info.Version);
            var data = ServiceFactory.HttpService.Get<UpdateInfo>(url, null);
                        
            if (LOG.IsDebugEnabled)
                LOG.Debug(SystemLogger.MSG_PROC_START, new object[] { "GetReleaseNotes", "GetReleaseNotes" });

            if (data != null && data.upgradeEdition != null)
                return data;

            return null;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateInfo CheckNow()
        {
            if (LOG.IsDebugEnabled)
                LOG.Debug(SystemLogger.MSG_PROC_START, new object[] { "CheckNow", "CheckNow" });
                        
            var info = ServiceFactory.LicenseService.GetSubscriptionInfo();
            // Same substitution as in GetReleaseNotes, but against the check endpoint rather than
            // the edition endpoint.
            var url = "https://updates.example/update/check?appId=AAAAJAAAACQAAAAk&version=3.1.3.0    ".Replace("AAAAJAAAACQAAAAk", info.AppId).Replace("3.1.3.0    ", info.Version);
            var data = ServiceFactory.HttpService.Get<UpdateInfo>(url, null);
            
            if (data != null && data.upgradeEdition != null)
            {
                if (LOG.IsDebugEnabled)
                    LOG.Debug(SystemLogger.MSG_PROC_START, new object[] { "GetReleaseNotes", "CheckNow" });

                return data;
            }
            else
            {
                if (LOG.IsDebugEnabled)
                    LOG.Debug(SystemLogger.MSG_PROC_START, new object[] { "GetReleaseNotes", "CheckNow" });

                return null;
            }
        }
                
        public void Shutdown()
        {
            
        }
        
        public void Start()
        {
        }
    }
    
    /// <summary>
    /// Response shape read by the two queries. Only upgradeEdition is tested, and a null there
    /// makes the whole result count as no update. Flags such as critical, silent and reboot are
    /// kept as strings.
    /// </summary>
    public class UpdateInfo
    {
        public string app { get; set; }
        
        public string edition { get; set; }

        public string editionText { get; set; }

        public string upgradeEdition { get; set; }
        
        public string header { get; set; }

        public string downloadurl { get; set; }

        public string description { get; set; }

        public string critical { get; set; }
        
        public string silent { get; set; }

        public string reboot { get; set; }
                
        public Release[] releaseNotes { get; set; }
    }
}
