namespace Dalteren.transactions.UI.WinUI.Properties {
    using System;
    
    
    public partial class Resources {
        
        public static string MaximumLimitReachedMessage {
            get {
                return ResourceManager.GetString("MaximumLimitReachedMessage", resourceCulture);
            }
        }
        
        public static string Migration {
            get {
                return ResourceManager.GetString("Migration", resourceCulture);
            }
        }
        
        public static string MigrationDesktop {
            get {
                return ResourceManager.GetString("MigrationDesktop", resourceCulture);
            }
        }
        
        public static string MigrationOnline {
            get {
                return ResourceManager.GetString("MigrationOnline", resourceCulture);
            }
        }
        
        public static string MigrationReviewMessage {
            get {
                return ResourceManager.GetString("MigrationReviewMessage", resourceCulture);
            }
        }
        
        public static string MigrationStep1Title {
            get {
                return ResourceManager.GetString("MigrationStep1Title", resourceCulture);
            }
        }
        
        public static string MigrationStep2Title {
            get {
                return ResourceManager.GetString("MigrationStep2Title", resourceCulture);
            }
        }
        
        public static string MigrationStep3Title {
            get {
                return ResourceManager.GetString("MigrationStep3Title", resourceCulture);
            }
        }
        
        public static string MigrationStep4Title {
            get {
                return ResourceManager.GetString("MigrationStep4Title", resourceCulture);
            }
        }
        
        public static string MigrationStep5Title {
            get {
                return ResourceManager.GetString("MigrationStep5Title", resourceCulture);
            }
        }
        
        public static string Minimize {
            get {
                return ResourceManager.GetString("Minimize", resourceCulture);
            }
        }
        
        public static string More {
            get {
                return ResourceManager.GetString("More", resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string NameNotEmpty {
            get {
                return ResourceManager.GetString("NameNotEmpty", resourceCulture);
            }
        }
        
        public static string Network_Settings_Proxy_Host {
            get {
                return ResourceManager.GetString("Network_Settings_Proxy_Host", resourceCulture);
            }
        }
        
        public static string Network_Settings_Proxy_Password {
            get {
                return ResourceManager.GetString("Network_Settings_Proxy_Password", resourceCulture);
            }
        }
        
        public static string Network_Settings_Proxy_Port {
            get {
                return ResourceManager.GetString("Network_Settings_Proxy_Port", resourceCulture);
            }
        }
        
        public static string Network_Settings_Proxy_User_Name {
            get {
                return ResourceManager.GetString("Network_Settings_Proxy_User_Name", resourceCulture);
            }
        }
        
        public static string NetworkSettings {
            get {
                return ResourceManager.GetString("NetworkSettings", resourceCulture);
            }
        }
        
        public static string NetworkSettingsSaved {
            get {
                return ResourceManager.GetString("NetworkSettingsSaved", resourceCulture);
            }
        }
        
        public static string NetworkSettingsTab1Label11 {
            get {
                return ResourceManager.GetString("NetworkSettingsTab1Label11", resourceCulture);
            }
        }
        
        public static string NetworkSettingsTab1Label21 {
            get {
                return ResourceManager.GetString("NetworkSettingsTab1Label21", resourceCulture);
            }
        }
        
        public static string NeverShowAgain {
            get {
                return ResourceManager.GetString("NeverShowAgain", resourceCulture);
            }
        }
        
        public static string NewVersionAvailable {
            get {
                return ResourceManager.GetString("NewVersionAvailable", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string No_Records_Found {
            get {
                return ResourceManager.GetString("No_Records_Found", resourceCulture);
            }
        }
        
        public static string NoNewVersion {
            get {
                return ResourceManager.GetString("NoNewVersion", resourceCulture);
            }
        }
        
        public static string NoNewVersionMessage {
            get {
                return ResourceManager.GetString("NoNewVersionMessage", resourceCulture);
            }
        }
        
        public static string NoSuggestion {
            get {
                return ResourceManager.GetString("NoSuggestion", resourceCulture);
            }
        }
        
        public static string NotAbleToConnectDesc {
            get {
                return ResourceManager.GetString("NotAbleToConnectDesc", resourceCulture);
            }
        }
        
        public static string NotAbleToConnectTitle {
            get {
                return ResourceManager.GetString("NotAbleToConnectTitle", resourceCulture);
            }
        }
        
        public static string NotAllowed {
            get {
                return ResourceManager.GetString("NotAllowed", resourceCulture);
            }
        }
        
        public static string NotValidFileType {
            get {
                return ResourceManager.GetString("NotValidFileType", resourceCulture);
            }
        }
        
        public static string NotValidFileTypeMessage {
            get {
                return ResourceManager.GetString("NotValidFileTypeMessage", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string OpenImportSettings {
            get {
                return ResourceManager.GetString("OpenImportSettings", resourceCulture);
            }
        }
        
        public static string Override {
            get {
                return ResourceManager.GetString("Override", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string PasswordHeader {
            get {
                return ResourceManager.GetString("PasswordHeader", resourceCulture);
            }
        }
        
        public static string PasswordMessage {
            get {
                return ResourceManager.GetString("PasswordMessage", resourceCulture);
            }
        }
        
        public static string PasswordOrPrivateKeyHeader {
            get {
                return ResourceManager.GetString("PasswordOrPrivateKeyHeader", resourceCulture);
            }
        }
        
        public static string PasswordOrPrivateKeyMessage {
            get {
                return ResourceManager.GetString("PasswordOrPrivateKeyMessage", resourceCulture);
            }
        }
        
        public static string PDFConvertedSuccessfully {
            get {
                return ResourceManager.GetString("PDFConvertedSuccessfully", resourceCulture);
            }
        }
        
        public static string PdfToExcel {
            get {
                return ResourceManager.GetString("PdfToExcel", resourceCulture);
            }
        }
        
        public static string Port {
            get {
                return ResourceManager.GetString("Port", resourceCulture);
            }
        }
        
        public static string PortHeader {
            get {
                return ResourceManager.GetString("PortHeader", resourceCulture);
            }
        }
        
        public static string PortMessage {
            get {
                return ResourceManager.GetString("PortMessage", resourceCulture);
            }
        }
        
        public static string PreferencesAlert {
            get {
                return ResourceManager.GetString("PreferencesAlert", resourceCulture);
            }
        }
        
        public static string PreferenceUpdated {
            get {
                return ResourceManager.GetString("PreferenceUpdated", resourceCulture);
            }
        }
        
        public static string Privacy {
            get {
                return ResourceManager.GetString("Privacy", resourceCulture);
            }
        }
        
        public static string PrivacyWebsite {
            get {
                return ResourceManager.GetString("PrivacyWebsite", resourceCulture);
            }
        }
        
        public static string PrivateKey {
            get {
                return ResourceManager.GetString("PrivateKey", resourceCulture);
            }
        }
        
        public static string PrivateKeyHeader {
            get {
                return ResourceManager.GetString("PrivateKeyHeader", resourceCulture);
            }
        }
        
        public static string PrivateKeyMessage {
            get {
                return ResourceManager.GetString("PrivateKeyMessage", resourceCulture);
            }
        }
        
        public static string Problem {
            get {
                return ResourceManager.GetString("Problem", resourceCulture);
            }
        }
        
        public static string ProblemAlert {
            get {
                return ResourceManager.GetString("ProblemAlert", resourceCulture);
            }
        }
        
        public static string ProcessDuplicateFiles {
            get {
                return ResourceManager.GetString("ProcessDuplicateFiles", resourceCulture);
            }
        }
        
        public static string ProcessDuplicateFilesMessage {
            get {
                return ResourceManager.GetString("ProcessDuplicateFilesMessage", resourceCulture);
            }
        }
        
        public static string Processing {
            get {
                return ResourceManager.GetString("Processing", resourceCulture);
            }
        }
        
        public static string ProcessingYourRequest {
            get {
                return ResourceManager.GetString("ProcessingYourRequest", resourceCulture);
            }
        }
        
        public static string ProcessOrAbortYourRequest {
            get {
                return ResourceManager.GetString("ProcessOrAbortYourRequest", resourceCulture);
            }
        }
        
        public static string ProductName {
            get {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }
        
        public static string ProductVersion {
            get {
                return ResourceManager.GetString("ProductVersion", resourceCulture);
            }
        }
        
        public static string ProvideProxyHost {
            get {
                return ResourceManager.GetString("ProvideProxyHost", resourceCulture);
            }
        }
        
        public static string ProvideProxyPassword {
            get {
                return ResourceManager.GetString("ProvideProxyPassword", resourceCulture);
            }
        }
        
        public static string ProvideProxyPort {
            get {
                return ResourceManager.GetString("ProvideProxyPort", resourceCulture);
            }
        }
        
        public static string ProvideProxyUsername {
            get {
                return ResourceManager.GetString("ProvideProxyUsername", resourceCulture);
            }
        }
        
        public static string ProvideValidProxyDetails {
            get {
                return ResourceManager.GetString("ProvideValidProxyDetails", resourceCulture);
            }
        }
        
        public static string ProvideValue {
            get {
                return ResourceManager.GetString("ProvideValue", resourceCulture);
            }
        }
        
        public static string ProvideValueOrTurnFirstOff {
            get {
                return ResourceManager.GetString("ProvideValueOrTurnFirstOff", resourceCulture);
            }
        }
        
        public static string ProxyHost {
            get {
                return ResourceManager.GetString("ProxyHost", resourceCulture);
            }
        }
        
        public static string ProxyPassword {
            get {
                return ResourceManager.GetString("ProxyPassword", resourceCulture);
            }
        }
        
        public static string ProxyPort {
            get {
                return ResourceManager.GetString("ProxyPort", resourceCulture);
            }
        }
        
        public static string ProxyPortNotValid {
            get {
                return ResourceManager.GetString("ProxyPortNotValid", resourceCulture);
            }
        }
        
        public static string ProxyUsername {
            get {
                return ResourceManager.GetString("ProxyUsername", resourceCulture);
            }
        }
        
        public static string QuickbooksAccount {
            get {
                return ResourceManager.GetString("QuickbooksAccount", resourceCulture);
            }
        }
        
        public static string QuickBooksName {
            get {
                return ResourceManager.GetString("QuickBooksName", resourceCulture);
            }
        }
        
        public static string QuickBooksSearch {
            get {
                return ResourceManager.GetString("QuickBooksSearch", resourceCulture);
            }
        }
        
        public static string QuickBooksSettings {
            get {
                return ResourceManager.GetString("QuickBooksSettings", resourceCulture);
            }
        }
        
        public static string QuickBooksTaxCode {
            get {
                return ResourceManager.GetString("QuickBooksTaxCode", resourceCulture);
            }
        }
        
        public static string QuickBooksTypeHeader {
            get {
                return ResourceManager.GetString("QuickBooksTypeHeader", resourceCulture);
            }
        }
        
        public static string QuickBooksTypeMessage {
            get {
                return ResourceManager.GetString("QuickBooksTypeMessage", resourceCulture);
            }
        }
        
        public static string Range {
            get {
                return ResourceManager.GetString("Range", resourceCulture);
            }
        }
        
        public static string ReferenceNos {
            get {
                return ResourceManager.GetString("ReferenceNos", resourceCulture);
            }
        }
        
        public static string Register {
            get {
                return ResourceManager.GetString("Register", resourceCulture);
            }
        }
        
        public static string Registration {
            get {
                return ResourceManager.GetString("Registration", resourceCulture);
            }
        }
        
        public static string RegistrationCompleted {
            get {
                return ResourceManager.GetString("RegistrationCompleted", resourceCulture);
            }
        }
        
        public static string RegistrationFailed {
            get {
                return ResourceManager.GetString("RegistrationFailed", resourceCulture);
            }
        }
        
        public static string ReleaseNote_BugFix {
            get {
                return ResourceManager.GetString("ReleaseNote_BugFix", resourceCulture);
            }
        }
        
        public static string ReleaseNote_New {
            get {
                return ResourceManager.GetString("ReleaseNote_New", resourceCulture);
            }
        }
    }
}
