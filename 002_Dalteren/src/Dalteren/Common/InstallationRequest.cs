/*
 * Holds the fields of an installation request as plain settable strings: machine and hardware
 * identifiers, expiry, edition, app name, system details (OS, processor, .NET version, RAM,
 * display), license key and data, and the user's name and email.
 */
namespace Dalteren.Common
{
    public class InstallationRequest
    {
        public string computerId { get; set; }
        public string hardwareId { get; set; }
        public string expiredAt { get; set; }
        public string edition { get; set; }
        public string app { get; set; }
        public string os { get; set; }
        public string processor { get; set; }
        public string netversion { get; set; }
        public string ram { get; set; }
        public string display { get; set; }
        public string licenseKey { get; set; }
        public string licenseData { get; set; }
        public string userName { get; set; }
        public string userEmailId { get; set; }
    }
}
