using System.Collections.Generic;

namespace Dalteren.transactions.UI.WinUI.Properties
{
    /// <summary>
    /// The obfuscator's string table read by Resources.7: each number gives the resource key, the name
    /// of the property that reads it.
    /// </summary>
    internal static class Protection
    {
        internal static class StringTable
        {
            private static readonly Dictionary<int, string> s_strings = new Dictionary<int, string>
            {
                { 22224, "Show_Filters" },
                { 22252, "Show_Only_Summary_Line" },
                { 22300, "Show_Vendor_Account_Number" },
                { 22356, "ShowAccountNumber" },
                { 22394, "ShowAccountNumber_Desc" },
                { 22442, "ShowAllFields" },
                { 22472, "ShowCreditCardFields" },
                { 22516, "ShowCreditCardFields_Desc" },
                { 22570, "ShowImportentFields" },
                { 22612, "ShowResult" },
                { 22636, "ShowUnappliedPayments" },
                { 22682, "ShowUnappliedPayments_Desc" },
                { 22738, "Skip" },
                { 22750, "SMTPPort" },
                { 22770, "SMTPPortHeader" },
                { 22802, "SMTPPortMessage" },
                { 22836, "SMTPServer" },
                { 22860, "SMTPServerHeader" },
                { 22896, "SMTPServerMessage" },
                { 22934, "SSL" },
                { 22944, "StartSchedules" },
                { 22976, "Status" },
                { 22992, "StayTop" },
                { 23010, "Step1" },
                { 23024, "Step2" },
                { 23038, "Step3" },
                { 23052, "StopImport" },
                { 23076, "StopSchedules" },
                { 23106, "Subject" },
                { 23124, "Submit" },
                { 23140, "Submitting" },
                { 23164, "Subscription" },
                { 23192, "SubscriptionError" },
                { 23230, "SubscriptionInformation" },
                { 23280, "Success" },
                { 23298, "Support" },
                { 23316, "SupportEmail" },
                { 23344, "SupportEmailText" },
                { 23380, "SupportPhone" },
                { 23408, "SupportWebsite" },
                { 23440, "Sync" },
                { 23452, "SyncMessageFormat" },
                { 23490, "SyncMessageFormatDelete" },
                { 23540, "SyncMessageFormatExport" },
                { 23590, "TakeScreenshot" },
                { 23622, "TaxCodeMapping" },
                { 23654, "Template_Details" },
                { 23690, "Template_Name" },
                { 23720, "TemplateDeleteConfirmation" },
                { 23776, "TemplateSaved" },
                { 23806, "Terms" },
                { 23820, "TermsWebsite" },
                { 23848, "Time" },
                { 23860, "To" },
                { 23868, "Tools" },
                { 23882, "TrailEndsOn" },
                { 23908, "Transaction_Report" },
                { 23948, "TrialLicenseExpired" },
                { 23990, "TrialLicenseExpiredDetail" },
                { 24044, "TrialLimits" },
                { 24070, "TrialLimitsExceeded" },
                { 24112, "Undo" },
                { 24124, "Update" },
                { 24140, "Updated" },
                { 24158, "UpdateMessage" },
                { 24188, "UploadAgain" },
                { 24214, "Uploaded_Files" },
                { 24246, "UploadLicense" },
                { 24276, "UploadSettings" },
                { 24308, "UPSEntities" },
                { 24334, "UPSStore" },
                { 24354, "Username" },
                { 24374, "UsernameHeader" },
                { 24406, "UsernameMessage" },
                { 24440, "Validating" },
                { 24464, "Value" },
                { 24478, "Verify_All_References" },
                { 24524, "View" },
                { 24536, "ViewLine" },
                { 24556, "Warning" },
                { 24574, "WarningLog" },
                { 24598, "WorksWith" },
                { 24620, "Yes" },
            };

            internal static string Get(int id) => s_strings[id];
        }
    }
}
