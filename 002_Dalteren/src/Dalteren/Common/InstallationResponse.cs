/*
 * Holds an installation reply: a status flag and a license key string.
 */
namespace Dalteren.Common
{
    public class InstallationResponse
    {
        public bool status { get; set; }
        public string licenseKey { get; set; }
    }
}
