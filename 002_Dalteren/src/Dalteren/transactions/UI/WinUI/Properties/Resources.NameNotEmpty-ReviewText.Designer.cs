namespace Dalteren.transactions.UI.WinUI.Properties {
    using System;
    
    
    public partial class Resources {

        public static string NameNotEmpty {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138028), resourceCulture);
            }
        }

        public static string Network_Settings_Proxy_Host {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138056), resourceCulture);
            }
        }

        public static string Network_Settings_Proxy_Password {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138114), resourceCulture);
            }
        }

        public static string Network_Settings_Proxy_Port {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138180), resourceCulture);
            }
        }

        public static string Network_Settings_Proxy_User_Name {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138238), resourceCulture);
            }
        }

        public static string NetworkSettings {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138306), resourceCulture);
            }
        }

        public static string NetworkSettingsSaved {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138340), resourceCulture);
            }
        }

        public static string NetworkSettingsTab1Label11 {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138384), resourceCulture);
            }
        }

        public static string NetworkSettingsTab1Label21 {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138440), resourceCulture);
            }
        }

        public static string NeverShowAgain {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138496), resourceCulture);
            }
        }

        public static string NewVersionAvailable {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138528), resourceCulture);
            }
        }

        public static string No {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(78404), resourceCulture);
            }
        }

        public static string No_Records_Found {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138570), resourceCulture);
            }
        }

        public static string NoNewVersion {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138606), resourceCulture);
            }
        }

        public static string NoNewVersionMessage {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138634), resourceCulture);
            }
        }

        public static string NoSuggestion {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138676), resourceCulture);
            }
        }

        public static string NotAbleToConnectDesc {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138704), resourceCulture);
            }
        }

        public static string NotAbleToConnectTitle {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138748), resourceCulture);
            }
        }

        public static string NotAllowed {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138794), resourceCulture);
            }
        }

        public static string NotValidFileType {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138818), resourceCulture);
            }
        }

        public static string NotValidFileTypeMessage {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138854), resourceCulture);
            }
        }

        public static string Ok {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138904), resourceCulture);
            }
        }

        public static string Open {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(58734), resourceCulture);
            }
        }

        public static string OpenImportSettings {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138912), resourceCulture);
            }
        }

        public static string Override {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138952), resourceCulture);
            }
        }

        public static string Password {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138972), resourceCulture);
            }
        }

        public static string PasswordHeader {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(138992), resourceCulture);
            }
        }

        public static string PasswordMessage {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139024), resourceCulture);
            }
        }

        public static string PasswordOrPrivateKeyHeader {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139058), resourceCulture);
            }
        }

        public static string PasswordOrPrivateKeyMessage {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139114), resourceCulture);
            }
        }

        public static string PDFConvertedSuccessfully {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139172), resourceCulture);
            }
        }

        public static string PdfToExcel {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139224), resourceCulture);
            }
        }

        public static string Port {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139248), resourceCulture);
            }
        }

        public static string PortHeader {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139260), resourceCulture);
            }
        }

        public static string PortMessage {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139284), resourceCulture);
            }
        }

        public static string PreferencesAlert {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139310), resourceCulture);
            }
        }

        public static string PreferenceUpdated {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139346), resourceCulture);
            }
        }

        public static string Privacy {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139384), resourceCulture);
            }
        }

        public static string PrivacyWebsite {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139402), resourceCulture);
            }
        }

        public static string PrivateKey {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139434), resourceCulture);
            }
        }

        public static string PrivateKeyHeader {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139458), resourceCulture);
            }
        }

        public static string PrivateKeyMessage {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139494), resourceCulture);
            }
        }

        public static string Problem {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139532), resourceCulture);
            }
        }

        public static string ProblemAlert {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139550), resourceCulture);
            }
        }

        public static string ProcessDuplicateFiles {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139578), resourceCulture);
            }
        }

        public static string ProcessDuplicateFilesMessage {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139624), resourceCulture);
            }
        }

        public static string Processing {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139684), resourceCulture);
            }
        }

        public static string ProcessingYourRequest {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139708), resourceCulture);
            }
        }

        public static string ProcessOrAbortYourRequest {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139754), resourceCulture);
            }
        }

        public static string ProductName {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139808), resourceCulture);
            }
        }

        public static string ProductVersion {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139834), resourceCulture);
            }
        }

        public static string ProvideProxyHost {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139866), resourceCulture);
            }
        }

        public static string ProvideProxyPassword {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139902), resourceCulture);
            }
        }

        public static string ProvideProxyPort {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139946), resourceCulture);
            }
        }

        public static string ProvideProxyUsername {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(139982), resourceCulture);
            }
        }

        public static string ProvideValidProxyDetails {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140026), resourceCulture);
            }
        }

        public static string ProvideValue {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140078), resourceCulture);
            }
        }

        public static string ProvideValueOrTurnFirstOff {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140106), resourceCulture);
            }
        }

        public static string ProxyHost {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140162), resourceCulture);
            }
        }

        public static string ProxyPassword {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140184), resourceCulture);
            }
        }

        public static string ProxyPort {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140214), resourceCulture);
            }
        }

        public static string ProxyPortNotValid {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140236), resourceCulture);
            }
        }

        public static string ProxyUsername {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140274), resourceCulture);
            }
        }

        public static string QuickbooksAccount {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140304), resourceCulture);
            }
        }

        public static string QuickBooksName {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140342), resourceCulture);
            }
        }

        public static string QuickBooksSearch {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140374), resourceCulture);
            }
        }

        public static string QuickBooksSettings {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140410), resourceCulture);
            }
        }

        public static string QuickBooksTaxCode {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140450), resourceCulture);
            }
        }

        public static string QuickBooksTypeHeader {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140488), resourceCulture);
            }
        }

        public static string QuickBooksTypeMessage {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140532), resourceCulture);
            }
        }

        public static string Range {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140578), resourceCulture);
            }
        }

        public static string ReferenceNos {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140592), resourceCulture);
            }
        }

        public static string Register {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140620), resourceCulture);
            }
        }

        public static string Registration {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140640), resourceCulture);
            }
        }

        public static string RegistrationCompleted {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140668), resourceCulture);
            }
        }

        public static string RegistrationFailed {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140714), resourceCulture);
            }
        }

        public static string ReleaseNote_BugFix {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140754), resourceCulture);
            }
        }

        public static string ReleaseNote_New {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140794), resourceCulture);
            }
        }

        public static string ReleaseNote_Updated {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140828), resourceCulture);
            }
        }

        public static string ReleaseNotes {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140870), resourceCulture);
            }
        }

        public static string RemainMeLater {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140898), resourceCulture);
            }
        }

        public static string Remove_Selected_Filters {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140928), resourceCulture);
            }
        }

        public static string Renew {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140978), resourceCulture);
            }
        }

        public static string RenewURL {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(140992), resourceCulture);
            }
        }

        public static string Report {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(141012), resourceCulture);
            }
        }

        public static string ReportName {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(141028), resourceCulture);
            }
        }

        public static string ReportNameHeader {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(141052), resourceCulture);
            }
        }

        public static string ReportNameMessage {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(141088), resourceCulture);
            }
        }

        public static string Reset {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(141126), resourceCulture);
            }
        }

        public static string Restore {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(141140), resourceCulture);
            }
        }

        public static string Review {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(141158), resourceCulture);
            }
        }

        public static string ReviewCaption {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(141174), resourceCulture);
            }
        }

        public static string ReviewFootNotes {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(141204), resourceCulture);
            }
        }

        public static string ReviewMapping {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(141238), resourceCulture);
            }
        }

        public static string ReviewText {
            get {
                return ResourceManager.GetString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(141268), resourceCulture);
            }
        }
    }
}
