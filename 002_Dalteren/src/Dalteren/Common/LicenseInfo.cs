/*
 * Gathers an app's license state into one settable object: status and validity flag, key, trial
 * and end details, contact and purchase strings, stored and current computer identifiers, version,
 * signature, expiry, raw license data and an integer automation limit.
 */
namespace Dalteren.Common
{
    using System;
    public class LicenseInfo
    {
        public string AppId { get; set; }
        public string TrialName { get; set; }
        public LicenseStatus Status { get; set; }
        public string Info { get; set; }
        public string LicReqContact { get; set; }
        public string BuyUrl { get; set; }
        public bool IsValid { get; set; }
        public string LicenseKey { get; set; }
        public string TrialLeft { get; set; }
        public string EndsOn { get; set; }
        public string Quantity { get; set; }
        /// <summary>
        /// Each identifier comes with a matching Current property; this class only holds both
        /// values and never compares them.
        /// </summary>
        public string CompId { get; set; }
        public string CurrentCompId { get; set; }
        public string CustomCompId { get; set; }
        public string CurrentCustomCompId { get; set; }
        public string Version { get; set; }
        public string Sign { get; set; }
        public string ExpiredAt { get; set; }
        public string licenseData { get; set; }
        public int AutomationLimit { get; set; }
    }
}
