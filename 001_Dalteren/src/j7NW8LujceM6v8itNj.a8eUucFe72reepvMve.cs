using System;
using System.Reflection;
using System.Windows;

[assembly: AssemblyTitle("TalriVo")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Dalteren Inc")]
[assembly: AssemblyProduct("TalriVo")]
[assembly: AssemblyCopyright("Copyright ©  2021")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyFileVersion("3.1.3.0")]
[assembly: AssemblyVersion("3.1.3.0")]
[assembly: CLSCompliant(true)]

namespace j7NW8LujceM6v8itNj
{
    /// <summary>
    /// The obfuscator's string table, as far as the compiled callers use it: each number maps to
    /// the string that stands in the same line of 001's copy of the caller (resource names for
    /// Resources.4.Designer.cs).
    /// </summary>
    internal static class a8eUucFe72reepvMve
    {
        private static readonly System.Collections.Generic.Dictionary<int, string> strings = new System.Collections.Generic.Dictionary<int, string>
        {
            { 56, "-" },
            { 1152, " " },
            { 58734, "Open" },
            { 60232, "en-US" },
            { 78404, "No" },
            { 138028, "NameNotEmpty" },
            { 138056, "Network_Settings_Proxy_Host" },
            { 138114, "Network_Settings_Proxy_Password" },
            { 138180, "Network_Settings_Proxy_Port" },
            { 138238, "Network_Settings_Proxy_User_Name" },
            { 138306, "NetworkSettings" },
            { 138340, "NetworkSettingsSaved" },
            { 138384, "NetworkSettingsTab1Label11" },
            { 138440, "NetworkSettingsTab1Label21" },
            { 138496, "NeverShowAgain" },
            { 138528, "NewVersionAvailable" },
            { 138570, "No_Records_Found" },
            { 138606, "NoNewVersion" },
            { 138634, "NoNewVersionMessage" },
            { 138676, "NoSuggestion" },
            { 138704, "NotAbleToConnectDesc" },
            { 138748, "NotAbleToConnectTitle" },
            { 138794, "NotAllowed" },
            { 138818, "NotValidFileType" },
            { 138854, "NotValidFileTypeMessage" },
            { 138904, "Ok" },
            { 138912, "OpenImportSettings" },
            { 138952, "Override" },
            { 138972, "Password" },
            { 138992, "PasswordHeader" },
            { 139024, "PasswordMessage" },
            { 139058, "PasswordOrPrivateKeyHeader" },
            { 139114, "PasswordOrPrivateKeyMessage" },
            { 139172, "PDFConvertedSuccessfully" },
            { 139224, "PdfToExcel" },
            { 139248, "Port" },
            { 139260, "PortHeader" },
            { 139284, "PortMessage" },
            { 139310, "PreferencesAlert" },
            { 139346, "PreferenceUpdated" },
            { 139384, "Privacy" },
            { 139402, "PrivacyWebsite" },
            { 139434, "PrivateKey" },
            { 139458, "PrivateKeyHeader" },
            { 139494, "PrivateKeyMessage" },
            { 139532, "Problem" },
            { 139550, "ProblemAlert" },
            { 139578, "ProcessDuplicateFiles" },
            { 139624, "ProcessDuplicateFilesMessage" },
            { 139684, "Processing" },
            { 139708, "ProcessingYourRequest" },
            { 139754, "ProcessOrAbortYourRequest" },
            { 139808, "ProductName" },
            { 139834, "ProductVersion" },
            { 139866, "ProvideProxyHost" },
            { 139902, "ProvideProxyPassword" },
            { 139946, "ProvideProxyPort" },
            { 139982, "ProvideProxyUsername" },
            { 140026, "ProvideValidProxyDetails" },
            { 140078, "ProvideValue" },
            { 140106, "ProvideValueOrTurnFirstOff" },
            { 140162, "ProxyHost" },
            { 140184, "ProxyPassword" },
            { 140214, "ProxyPort" },
            { 140236, "ProxyPortNotValid" },
            { 140274, "ProxyUsername" },
            { 140304, "QuickbooksAccount" },
            { 140342, "QuickBooksName" },
            { 140374, "QuickBooksSearch" },
            { 140410, "QuickBooksSettings" },
            { 140450, "QuickBooksTaxCode" },
            { 140488, "QuickBooksTypeHeader" },
            { 140532, "QuickBooksTypeMessage" },
            { 140578, "Range" },
            { 140592, "ReferenceNos" },
            { 140620, "Register" },
            { 140640, "Registration" },
            { 140668, "RegistrationCompleted" },
            { 140714, "RegistrationFailed" },
            { 140754, "ReleaseNote_BugFix" },
            { 140794, "ReleaseNote_New" },
            { 140828, "ReleaseNote_Updated" },
            { 140870, "ReleaseNotes" },
            { 140898, "RemainMeLater" },
            { 140928, "Remove_Selected_Filters" },
            { 140978, "Renew" },
            { 140992, "RenewURL" },
            { 141012, "Report" },
            { 141028, "ReportName" },
            { 141052, "ReportNameHeader" },
            { 141088, "ReportNameMessage" },
            { 141126, "Reset" },
            { 141140, "Restore" },
            { 141158, "Review" },
            { 141174, "ReviewCaption" },
            { 141204, "ReviewFootNotes" },
            { 141238, "ReviewMapping" },
            { 141268, "ReviewText" },
            { 154764, "DAILY" },
            { 154836, "CRON" },
            { 154914, " - DAILY" },
            { 154930, "{0} - {1}" },
            { 154948, "0 0 0 * * ?" },
            { 154986, @"What is my cromtab expression?" },
        };

        internal static string tLlK7Q2CE(int id)
        {
            return strings[id];
        }
    }
}
