namespace Dalteren.transactions.UI.WinUI.Properties {
    public partial class Resources {
        
        public static string FTP {
            get {
                return ResourceManager.GetString("FTP", resourceCulture);
            }
        }
        
        public static string FTP_SFTP {
            get {
                return ResourceManager.GetString("FTP_SFTP", resourceCulture);
            }
        }
        
        public static string FTP_SFTP_Settings {
            get {
                return ResourceManager.GetString("FTP_SFTP_Settings", resourceCulture);
            }
        }
        
        public static string FTPSettingsHeader {
            get {
                return ResourceManager.GetString("FTPSettingsHeader", resourceCulture);
            }
        }
        
        public static string FTPSettingsMessage {
            get {
                return ResourceManager.GetString("FTPSettingsMessage", resourceCulture);
            }
        }
        
        public static string FullScreenMode {
            get {
                return ResourceManager.GetString("FullScreenMode", resourceCulture);
            }
        }
        
        public static string GetDiscount {
            get {
                return ResourceManager.GetString("GetDiscount", resourceCulture);
            }
        }
        
        public static string Given_Entity_Not_Found {
            get {
                return ResourceManager.GetString("Given_Entity_Not_Found", resourceCulture);
            }
        }
        
        public static string Go {
            get {
                return ResourceManager.GetString("Go", resourceCulture);
            }
        }
        
        public static string GoogleDrive {
            get {
                return ResourceManager.GetString("GoogleDrive", resourceCulture);
            }
        }
        
        public static string GoogleDrive_DropBox_Settings {
            get {
                return ResourceManager.GetString("GoogleDrive_DropBox_Settings", resourceCulture);
            }
        }
        
        public static string GoogleDriveSettingsHeader {
            get {
                return ResourceManager.GetString("GoogleDriveSettingsHeader", resourceCulture);
            }
        }
        
        public static string GoogleDriveSettingsMessage {
            get {
                return ResourceManager.GetString("GoogleDriveSettingsMessage", resourceCulture);
            }
        }
        
        public static string Guide {
            get {
                return ResourceManager.GetString("Guide", resourceCulture);
            }
        }
        
        public static string HardwareId {
            get {
                return ResourceManager.GetString("HardwareId", resourceCulture);
            }
        }
        
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        public static string Hide_Multi_Slash_Split_Transaction_Line {
            get {
                return ResourceManager.GetString("Hide_Multi_Slash_Split_Transaction_Line", resourceCulture);
            }
        }
        
        public static string History {
            get {
                return ResourceManager.GetString("History", resourceCulture);
            }
        }
        
        public static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        public static string HomeWebsite {
            get {
                return ResourceManager.GetString("HomeWebsite", resourceCulture);
            }
        }
        
        public static string Host {
            get {
                return ResourceManager.GetString("Host", resourceCulture);
            }
        }
        
        public static string HostHeader {
            get {
                return ResourceManager.GetString("HostHeader", resourceCulture);
            }
        }
        
        public static string HostMessage {
            get {
                return ResourceManager.GetString("HostMessage", resourceCulture);
            }
        }
        
        public static string HowTo {
            get {
                return ResourceManager.GetString("HowTo", resourceCulture);
            }
        }
        
        public static string ImageConvertedSuccessfully {
            get {
                return ResourceManager.GetString("ImageConvertedSuccessfully", resourceCulture);
            }
        }
        
        public static string ImageFile {
            get {
                return ResourceManager.GetString("ImageFile", resourceCulture);
            }
        }
        
        public static string ImageToExcel {
            get {
                return ResourceManager.GetString("ImageToExcel", resourceCulture);
            }
        }
        
        public static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }
        
        public static string ImportAlert {
            get {
                return ResourceManager.GetString("ImportAlert", resourceCulture);
            }
        }
        
        public static string ImportAutomation {
            get {
                return ResourceManager.GetString("ImportAutomation", resourceCulture);
            }
        }
        
        public static string ImportDesc {
            get {
                return ResourceManager.GetString("ImportDesc", resourceCulture);
            }
        }
        
        public static string ImportEntities {
            get {
                return ResourceManager.GetString("ImportEntities", resourceCulture);
            }
        }
        
        public static string ImportGuideURL {
            get {
                return ResourceManager.GetString("ImportGuideURL", resourceCulture);
            }
        }
        
        public static string ImportHistory {
            get {
                return ResourceManager.GetString("ImportHistory", resourceCulture);
            }
        }
        
        public static string ImportMappings {
            get {
                return ResourceManager.GetString("ImportMappings", resourceCulture);
            }
        }
        
        public static string ImportMappingSuccess {
            get {
                return ResourceManager.GetString("ImportMappingSuccess", resourceCulture);
            }
        }
        
        public static string ImportSettings {
            get {
                return ResourceManager.GetString("ImportSettings", resourceCulture);
            }
        }
        
        public static string ImportSettingsTab1Header {
            get {
                return ResourceManager.GetString("ImportSettingsTab1Header", resourceCulture);
            }
        }
        
        public static string ImportSettingsTab1Label1 {
            get {
                return ResourceManager.GetString("ImportSettingsTab1Label1", resourceCulture);
            }
        }
        
        public static string ImportSettingsTab1Label2 {
            get {
                return ResourceManager.GetString("ImportSettingsTab1Label2", resourceCulture);
            }
        }
        
        public static string ImportSettingsTab2Header {
            get {
                return ResourceManager.GetString("ImportSettingsTab2Header", resourceCulture);
            }
        }
        
        public static string ImportSettingsTab3Header {
            get {
                return ResourceManager.GetString("ImportSettingsTab3Header", resourceCulture);
            }
        }
        
        public static string ImportStep1Title {
            get {
                return ResourceManager.GetString("ImportStep1Title", resourceCulture);
            }
        }
        
        public static string ImportStep2DescriptionText {
            get {
                return ResourceManager.GetString("ImportStep2DescriptionText", resourceCulture);
            }
        }
        
        public static string ImportStep2Title {
            get {
                return ResourceManager.GetString("ImportStep2Title", resourceCulture);
            }
        }
        
        public static string ImportStep3Title {
            get {
                return ResourceManager.GetString("ImportStep3Title", resourceCulture);
            }
        }
        
        public static string ImportTrialLimits {
            get {
                return ResourceManager.GetString("ImportTrialLimits", resourceCulture);
            }
        }
        
        public static string IncreaseFont {
            get {
                return ResourceManager.GetString("IncreaseFont", resourceCulture);
            }
        }
        
        public static string Infomation {
            get {
                return ResourceManager.GetString("Infomation", resourceCulture);
            }
        }
        
        public static string InternalErrorMessage {
            get {
                return ResourceManager.GetString("InternalErrorMessage", resourceCulture);
            }
        }
        
        public static string IntuitURL {
            get {
                return ResourceManager.GetString("IntuitURL", resourceCulture);
            }
        }
        
        public static string Invalid_Licence_File {
            get {
                return ResourceManager.GetString("Invalid_Licence_File", resourceCulture);
            }
        }
        
        public static string InvalidFile {
            get {
                return ResourceManager.GetString("InvalidFile", resourceCulture);
            }
        }
        
        public static string InvalidFileMessage {
            get {
                return ResourceManager.GetString("InvalidFileMessage", resourceCulture);
            }
        }
        
        public static string InvalidLicense {
            get {
                return ResourceManager.GetString("InvalidLicense", resourceCulture);
            }
        }
        
        public static string InvalidLicenseDetail {
            get {
                return ResourceManager.GetString("InvalidLicenseDetail", resourceCulture);
            }
        }
        
        public static string InvalidLicenseKey {
            get {
                return ResourceManager.GetString("InvalidLicenseKey", resourceCulture);
            }
        }
        
        public static string InvalidLookupHeaders {
            get {
                return ResourceManager.GetString("InvalidLookupHeaders", resourceCulture);
            }
        }
        
        public static string InvalidProxyDetails {
            get {
                return ResourceManager.GetString("InvalidProxyDetails", resourceCulture);
            }
        }
        
        public static string Item {
            get {
                return ResourceManager.GetString("Item", resourceCulture);
            }
        }
        
        public static string ItemImportDeleteMessage {
            get {
                return ResourceManager.GetString("ItemImportDeleteMessage", resourceCulture);
            }
        }
        
        public static string LearnMore {
            get {
                return ResourceManager.GetString("LearnMore", resourceCulture);
            }
        }
        
        public static string LearnMoreURL {
            get {
                return ResourceManager.GetString("LearnMoreURL", resourceCulture);
            }
        }
        
        public static string LearnMoreURLForLookup {
            get {
                return ResourceManager.GetString("LearnMoreURLForLookup", resourceCulture);
            }
        }
        
        public static string Licence_Uploaded_Successfully {
            get {
                return ResourceManager.GetString("Licence_Uploaded_Successfully", resourceCulture);
            }
        }
        
        public static string LicenseExpired {
            get {
                return ResourceManager.GetString("LicenseExpired", resourceCulture);
            }
        }
        
        public static string LicenseExpiredDetail {
            get {
                return ResourceManager.GetString("LicenseExpiredDetail", resourceCulture);
            }
        }
        
        public static string LicenseFile {
            get {
                return ResourceManager.GetString("LicenseFile", resourceCulture);
            }
        }
        
        public static string LicenseKey {
            get {
                return ResourceManager.GetString("LicenseKey", resourceCulture);
            }
        }
        
        public static string LicenseType {
            get {
                return ResourceManager.GetString("LicenseType", resourceCulture);
            }
        }
        
        public static string Licnsensed {
            get {
                return ResourceManager.GetString("Licnsensed", resourceCulture);
            }
        }
        
        public static string LinkSampleTemplates {
            get {
                return ResourceManager.GetString("LinkSampleTemplates", resourceCulture);
            }
        }
        
        public static string List {
            get {
                return ResourceManager.GetString("List", resourceCulture);
            }
        }
        
        public static string LiveChat {
            get {
                return ResourceManager.GetString("LiveChat", resourceCulture);
            }
        }
        
        public static string LiveChatURL {
            get {
                return ResourceManager.GetString("LiveChatURL", resourceCulture);
            }
        }
        
        public static string LoadingSheet {
            get {
                return ResourceManager.GetString("LoadingSheet", resourceCulture);
            }
        }
        
        public static string LookupHowToLine1 {
            get {
                return ResourceManager.GetString("LookupHowToLine1", resourceCulture);
            }
        }
        
        public static string LookupHowToLine2 {
            get {
                return ResourceManager.GetString("LookupHowToLine2", resourceCulture);
            }
        }
        
        public static string LookupHowToLine3 {
            get {
                return ResourceManager.GetString("LookupHowToLine3", resourceCulture);
            }
        }
        
        public static string LookupHowToLine4 {
            get {
                return ResourceManager.GetString("LookupHowToLine4", resourceCulture);
            }
        }
        
        public static string LookupSampleTemplatePath {
            get {
                return ResourceManager.GetString("LookupSampleTemplatePath", resourceCulture);
            }
        }
        
        public static string MandatoryFieldError {
            get {
                return ResourceManager.GetString("MandatoryFieldError", resourceCulture);
            }
        }
        
        public static string MandatoryFields {
            get {
                return ResourceManager.GetString("MandatoryFields", resourceCulture);
            }
        }
        
        public static string MandatoryFieldsNotMapped {
            get {
                return ResourceManager.GetString("MandatoryFieldsNotMapped", resourceCulture);
            }
        }
        
        public static string Mapping {
            get {
                return ResourceManager.GetString("Mapping", resourceCulture);
            }
        }
        
        public static string MappingDeleted {
            get {
                return ResourceManager.GetString("MappingDeleted", resourceCulture);
            }
        }
        
        public static string MappingDeletedMessage {
            get {
                return ResourceManager.GetString("MappingDeletedMessage", resourceCulture);
            }
        }
        
        public static string MappingSaved {
            get {
                return ResourceManager.GetString("MappingSaved", resourceCulture);
            }
        }
        
        public static string MappingSavedMessage {
            get {
                return ResourceManager.GetString("MappingSavedMessage", resourceCulture);
            }
        }
        
        public static string Maximize {
            get {
                return ResourceManager.GetString("Maximize", resourceCulture);
            }
        }
        
        public static string MaximumLimitReached {
            get {
                return ResourceManager.GetString("MaximumLimitReached", resourceCulture);
            }
        }
    }
}
