/*
 * Holds the state of a license in twenty private fields, each exposed by a public read-write
 * property with no checks. It works as a plain container that other code fills and reads. The
 * status is typed by LicenseStatus, and the rest are strings, one bool and one int.
 */
using System;
using System.Security.Cryptography;

namespace Dalteren.Common
{
    public class LicenseInfo
    {

        private string appId;
        private string trialName;
        private LicenseStatus status;
        private string info;
        private string licReqContact;
        private string buyUrl;
        /// <summary>
        /// Starts false, so a new instance reads as not valid until code sets it; status likewise
        /// starts at the enum's zero value.
        /// </summary>
        private bool isValid;
        private string licenseKey;
        /// <summary>
        /// TrialLeft, EndsOn and Quantity are strings, so any counting or date arithmetic needs
        /// parsing by the caller.
        /// </summary>
        private string trialLeft;
        private string endsOn;
        private string quantity;
        private string compId;
        private string currentCompId;
        private string customCompId;
        private string currentCustomCompId;
        private string version;
        private string sign;
        private string expiredAt;
        /// <summary>
        /// Named apart from its property, since a field called licenseData would clash with the
        /// property of that name in the same class.
        /// </summary>
        private string licenseDataValue;
        /// <summary>
        /// Defaults to 0 when never set.
        /// </summary>
        private int automationLimit;

        public string AppId { get => appId; set => appId = value; }
        public string TrialName { get => trialName; set => trialName = value; }
        public LicenseStatus Status { get => status; set => status = value; }
        public string Info { get => info; set => info = value; }
        public string LicReqContact { get => licReqContact; set => licReqContact = value; }
        public string BuyUrl { get => buyUrl; set => buyUrl = value; }
        public bool IsValid { get => isValid; set => isValid = value; }
        public string LicenseKey { get => licenseKey; set => licenseKey = value; }
        public string TrialLeft { get => trialLeft; set => trialLeft = value; }
        public string EndsOn { get => endsOn; set => endsOn = value; }
        public string Quantity { get => quantity; set => quantity = value; }
        public string CompId { get => compId; set => compId = value; }
        public string CurrentCompId { get => currentCompId; set => currentCompId = value; }
        public string CustomCompId { get => customCompId; set => customCompId = value; }
        public string CurrentCustomCompId { get => currentCustomCompId; set => currentCustomCompId = value; }
        public string Version { get => version; set => version = value; }
        public string Sign { get => sign; set => sign = value; }
        public string ExpiredAt { get => expiredAt; set => expiredAt = value; }
        public string licenseData { get => licenseDataValue; set => licenseDataValue = value; }
        public int AutomationLimit { get => automationLimit; set => automationLimit = value; }
    }
}
