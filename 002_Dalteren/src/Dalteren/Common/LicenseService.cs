using Licensing;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Dalteren.Common
{
    /// <summary>
    /// Licence state of the application. Without a key it is a trial that counts days from the
    /// first start; a key counts only once the vendor's licence server accepts it.
    /// </summary>
    public class LicenseService : IBaseService
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(LicenseService));

        private static TrialLimitType TRIAL_LIMIT_TYPE = TrialLimitType.Trial_Days;
        private static int TRIAL_LIMIT = 30;
        private static int AUTOMATION_LIMIT = 5;
        private static string LICENSE_FILE = "license.key";
        private static string TRIAL_START_KEY = "TrialStart";
        private static string DATE_FORMAT = "yyyy-MM-dd";

        public class LicenseEventArgs : EventArgs
        {
            public LicenseInfo LicenseInfo { get; set; }
        }

        /// <summary>
        /// Raised with the new LicenseInfo as sender whenever the status is worked out again.
        /// </summary>
        public event EventHandler<LicenseEventArgs> OnChange;

        public string LibraryKey { get; set; }

        private LicenseInfo licenseInfo;

        private string LicenseFilePath
        {
            get { return ServiceFactory.AppPath + "\\" + LICENSE_FILE; }
        }

        public void Start()
        {
            // The trial starts on the first start of the application.
            if (ServiceFactory.SettingsService.GetProperty(TRIAL_START_KEY) == null)
                ServiceFactory.SettingsService.SetProperty(TRIAL_START_KEY, TrialStartValue(DateTime.Today.ToString(DATE_FORMAT, CultureInfo.InvariantCulture)));
            licenseInfo = GetTrialInfo();
            // A stored key is not trusted until the licence server has accepted it.
            if (!string.IsNullOrEmpty(ReadLicenseKey()))
                ValidateLicense();
        }

        public LicenseInfo GetSubscriptionInfo()
        {
            return licenseInfo;
        }

        /// <summary>
        /// Reports this installation to the licence server and, when a key is stored, asks the
        /// server whether it holds.
        /// </summary>
        public LicenseStatus ValidateLicense()
        {
            LicenseInfo info = GetTrialInfo();
            string key = ReadLicenseKey();
            info.LicenseKey = key;

            InstallationRequest request = new InstallationRequest();
            request.computerId = Environment.MachineName;
            request.hardwareId = GetHardwareId();
            request.expiredAt = info.EndsOn;
            request.edition = info.TrialName;
            request.app = ServiceFactory.AppId;
            request.os = Environment.OSVersion.ToString();
            request.processor = Environment.ProcessorCount.ToString();
            request.netversion = Environment.Version.ToString();
            request.licenseKey = key;
            request.userName = ServiceFactory.SettingsService.GetProperty("onboardingname");
            request.userEmailId = ServiceFactory.SettingsService.GetProperty("onboardingemailid");
            InstallationResponse response = Post(Settings.LICENSE_URL + "installation", request);

            if (!string.IsNullOrEmpty(key))
                SetStatus(info, IsAccepted(response, key) ? LicenseStatus.Licensed : LicenseStatus.InvalidLicense);
            Change(info);
            return info.Status;
        }

        /// <summary>
        /// Registers the key with the licence server; the key is kept only when the server accepts it.
        /// </summary>
        public LicenseStatus Register(string key)
        {
            RegistrationRequest request = new RegistrationRequest();
            request.computerId = Environment.MachineName;
            request.hardwareId = GetHardwareId();
            request.licenseKey = key;
            request.app = ServiceFactory.AppId;
            InstallationResponse response = Post(Settings.LICENSE_URL + "register", request);

            LicenseInfo info = GetTrialInfo();
            info.LicenseKey = key;
            if (IsAccepted(response, key))
            {
                Directory.CreateDirectory(ServiceFactory.AppPath);
                File.WriteAllText(LicenseFilePath, key);
                SetStatus(info, LicenseStatus.Licensed);
            }
            else
                SetStatus(info, LicenseStatus.InvalidLicense);
            Change(info);
            return info.Status;
        }

        /// <summary>
        /// Stores the key of an uploaded licence file; false when the file holds no key.
        /// </summary>
        public bool WriteLicense(string filePath)
        {
            try
            {
                string key = File.ReadAllText(filePath).Trim();
                if (key.Length == 0)
                    return false;
                Directory.CreateDirectory(ServiceFactory.AppPath);
                File.WriteAllText(LicenseFilePath, key);
                return true;
            }
            catch (Exception e)
            {
                LOG.Error(e);
                return false;
            }
        }

        private LicenseInfo GetTrialInfo()
        {
            LicenseInfo info = new LicenseInfo();
            info.AppId = ServiceFactory.AppId;
            info.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            info.TrialName = TRIAL_LIMIT_TYPE.ToString();

            // The start is kept with a check value bound to this machine: a start that does not
            // read, was edited or lies after today ends the trial.
            DateTime start;
            string stored = ServiceFactory.SettingsService.GetProperty(TRIAL_START_KEY) ?? "";
            string date = stored.Split('|')[0];
            if (stored != TrialStartValue(date) || !DateTime.TryParseExact(date, DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out start) || start > DateTime.Today)
                start = DateTime.Today.AddDays(-TRIAL_LIMIT);
            DateTime endsOn = start.AddDays(TRIAL_LIMIT);
            int left = Math.Max(0, (int)(endsOn - DateTime.Today).TotalDays);
            info.EndsOn = endsOn.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
            info.ExpiredAt = info.EndsOn;
            info.TrialLeft = left.ToString();
            SetStatus(info, left > 0 ? LicenseStatus.Trial : LicenseStatus.TrialExpired);
            return info;
        }

        private void SetStatus(LicenseInfo info, LicenseStatus status)
        {
            info.Status = status;
            info.IsValid = status == LicenseStatus.Licensed;
            // Schedules are a feature of the licence: any other state allows none.
            info.AutomationLimit = info.IsValid ? AUTOMATION_LIMIT : 0;
            if (status == LicenseStatus.Trial)
                info.Info = "Trial: " + info.TrialLeft + " days left";
            else if (status == LicenseStatus.TrialExpired)
                info.Info = "Trial expired on " + info.EndsOn;
            else if (status == LicenseStatus.Licensed)
                info.Info = "Licensed";
            else
                info.Info = "Invalid license";
        }

        private static bool IsAccepted(InstallationResponse response, string key)
        {
            return response != null && response.status && response.licenseKey == key;
        }

        private InstallationResponse Post(string url, object request)
        {
            try
            {
                return ServiceFactory.HttpService.Post<InstallationResponse>(url, request, null, 1);
            }
            catch (Exception e)
            {
                LOG.Error(e);
                return null;
            }
        }

        private void Change(LicenseInfo info)
        {
            licenseInfo = info;
            if (OnChange != null)
                OnChange(info, new LicenseEventArgs() { LicenseInfo = info });
        }

        private string ReadLicenseKey()
        {
            return File.Exists(LicenseFilePath) ? File.ReadAllText(LicenseFilePath).Trim() : null;
        }

        /// <summary>The trial start as stored: the date, then an HMAC-SHA256 of it keyed with the hardware id.</summary>
        private static string TrialStartValue(string date)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(GetHardwareId())))
                return date + "|" + BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(date))).Replace("-", "");
        }

        private static string GetHardwareId()
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.ProcessorCount + "|" + Environment.OSVersion));
                return BitConverter.ToString(hash).Replace("-", "");
            }
        }

        public void Close()
        {
        }

        public void Shutdown()
        {
        }
    }
}
