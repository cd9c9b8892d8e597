/*
 * Carries computer and hardware identifiers, a license key and an app name for a registration
 * request.
 */
namespace Dalteren.Common
{
    public class RegistrationRequest
    {
        public string computerId { get; set; }
        public string hardwareId { get; set; }
        public string licenseKey { get; set; }
        public string app { get; set; }
    }
}
