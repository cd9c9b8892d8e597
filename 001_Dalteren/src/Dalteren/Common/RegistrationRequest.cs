/*
 * Carries a computer id, hardware id, license key and app name as four read-write string
 * properties, each null until set.
 */
namespace Dalteren.Common
{
    public class RegistrationRequest
    {
        string _computerId;
        string _hardwareId;
        string _licenseKey;
        string _app;


        public string computerId { get => _computerId; set => _computerId = value; }
        public string hardwareId { get => _hardwareId; set => _hardwareId = value; }
        public string licenseKey { get => _licenseKey; set => _licenseKey = value; }
        public string app { get => _app; set => _app = value; }
    }
}
