/*
 * Carries the machine, software and user details named by its fourteen string fields, plus a
 * license key and license data, as one object with a public read-write property for each field.
 */
namespace Dalteren.Common
{
    public class InstallationRequest
    {
        string _computerId;
        string _hardwareId;
        /// <summary>
        /// The expiry date, like the memory size below, is held as text, so its format is set by
        /// whoever fills it.
        /// </summary>
        string _expiredAt;
        string _edition;
        string _app;
        string _os;
        string _processor;
        string _netversion;
        string _ram;
        string _display;
        string _licenseKey;
        string _licenseData;
        string _userName;
        string _userEmailId;

        /// <summary>
        /// Each accessor reads or writes its field with no check, so any property that is not set
        /// stays null.
        /// </summary>
        public string computerId { get => _computerId; set => _computerId = value; }
        public string hardwareId { get => _hardwareId; set => _hardwareId = value; }
        public string expiredAt { get => _expiredAt; set => _expiredAt = value; }
        public string edition { get => _edition; set => _edition = value; }
        public string app { get => _app; set => _app = value; }
        public string os { get => _os; set => _os = value; }
        public string processor { get => _processor; set => _processor = value; }
        public string netversion { get => _netversion; set => _netversion = value; }
        public string ram { get => _ram; set => _ram = value; }
        public string display { get => _display; set => _display = value; }
        public string licenseKey { get => _licenseKey; set => _licenseKey = value; }
        public string licenseData { get => _licenseData; set => _licenseData = value; }
        public string userName { get => _userName; set => _userName = value; }
        public string userEmailId { get => _userEmailId; set => _userEmailId = value; }
    }
}
