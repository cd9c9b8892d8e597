/*
 * Holds a reply's status flag, false until set, and a license key.
 */
namespace Dalteren.Common
{
    public class InstallationResponse
    {
        bool _status = false;
        string _licenseKey;

        public bool status { get => _status; set => _status = value; }
        public string licenseKey { get => _licenseKey; set => _licenseKey = value; }
    }
}
