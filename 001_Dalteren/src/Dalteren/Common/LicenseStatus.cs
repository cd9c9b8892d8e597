/*
 * Names five license states; Trial is 0, so an unset LicenseStatus reads as Trial.
 */
namespace Dalteren.Common
{
    public enum LicenseStatus
    {
        Trial,
        Licensed,
        TrialExpired,
        Expired,
        InvalidLicense
    }
}
