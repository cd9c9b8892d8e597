namespace Dalteren.transactions.UI.WinUI.Properties {
    public partial class Resources {
        
        public static string Go {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(134770), resourceCulture);
            }
        }
        
        public static string GoogleDrive {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(134778), resourceCulture);
            }
        }
        
        public static string GoogleDrive_DropBox_Settings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(134804), resourceCulture);
            }
        }
        
        public static string GoogleDriveSettingsHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(134864), resourceCulture);
            }
        }
        
        public static string GoogleDriveSettingsMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(134918), resourceCulture);
            }
        }
        
        public static string Guide {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(134974), resourceCulture);
            }
        }
        
        public static string HardwareId {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(134988), resourceCulture);
            }
        }
        
        public static string Help {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135012), resourceCulture);
            }
        }
        
        public static string Hide_Multi_Slash_Split_Transaction_Line {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135024), resourceCulture);
            }
        }
        
        public static string History {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135106), resourceCulture);
            }
        }
        
        public static string Home {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135124), resourceCulture);
            }
        }
        
        public static string HomeWebsite {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135136), resourceCulture);
            }
        }
        
        public static string Host {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135162), resourceCulture);
            }
        }
        
        public static string HostHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135174), resourceCulture);
            }
        }
        
        public static string HostMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135198), resourceCulture);
            }
        }
        
        public static string HowTo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135224), resourceCulture);
            }
        }
        
        public static string ImageConvertedSuccessfully {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135238), resourceCulture);
            }
        }
        
        public static string ImageFile {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135294), resourceCulture);
            }
        }
        
        public static string ImageToExcel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135316), resourceCulture);
            }
        }
        
        public static string Import {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135344), resourceCulture);
            }
        }
        
        public static string ImportAlert {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135360), resourceCulture);
            }
        }
        
        public static string ImportAutomation {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135386), resourceCulture);
            }
        }
        
        public static string ImportDesc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135422), resourceCulture);
            }
        }
        
        public static string ImportEntities {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135446), resourceCulture);
            }
        }
        
        public static string ImportGuideURL {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135478), resourceCulture);
            }
        }
        
        public static string ImportHistory {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135510), resourceCulture);
            }
        }
        
        public static string ImportMappings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135540), resourceCulture);
            }
        }
        
        public static string ImportMappingSuccess {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135572), resourceCulture);
            }
        }
        
        public static string ImportSettings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135616), resourceCulture);
            }
        }
        
        public static string ImportSettingsTab1Header {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135648), resourceCulture);
            }
        }
        
        public static string ImportSettingsTab1Label1 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135700), resourceCulture);
            }
        }
        
        public static string ImportSettingsTab1Label2 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135752), resourceCulture);
            }
        }
        
        public static string ImportSettingsTab2Header {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135804), resourceCulture);
            }
        }
        
        public static string ImportSettingsTab3Header {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135856), resourceCulture);
            }
        }
        
        public static string ImportStep1Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135908), resourceCulture);
            }
        }
        
        public static string ImportStep2DescriptionText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(135944), resourceCulture);
            }
        }
        
        public static string ImportStep2Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136000), resourceCulture);
            }
        }
        
        public static string ImportStep3Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136036), resourceCulture);
            }
        }
        
        public static string ImportTrialLimits {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136072), resourceCulture);
            }
        }
        
        public static string IncreaseFont {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136110), resourceCulture);
            }
        }
        
        public static string Infomation {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136138), resourceCulture);
            }
        }
        
        public static string InternalErrorMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136162), resourceCulture);
            }
        }
        
        public static string IntuitURL {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136206), resourceCulture);
            }
        }
        
        public static string Invalid_Licence_File {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136228), resourceCulture);
            }
        }
        
        public static string InvalidFile {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136272), resourceCulture);
            }
        }
        
        public static string InvalidFileMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136298), resourceCulture);
            }
        }
        
        public static string InvalidLicense {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136338), resourceCulture);
            }
        }
        
        public static string InvalidLicenseDetail {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136370), resourceCulture);
            }
        }
        
        public static string InvalidLicenseKey {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136414), resourceCulture);
            }
        }
        
        public static string InvalidLookupHeaders {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136452), resourceCulture);
            }
        }
        
        public static string InvalidProxyDetails {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136496), resourceCulture);
            }
        }
        
        public static string Item {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(24658), resourceCulture);
            }
        }
        
        public static string ItemImportDeleteMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136538), resourceCulture);
            }
        }
        
        public static string LearnMore {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136588), resourceCulture);
            }
        }
        
        public static string LearnMoreURL {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136610), resourceCulture);
            }
        }
        
        public static string LearnMoreURLForLookup {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136638), resourceCulture);
            }
        }
        
        public static string Licence_Uploaded_Successfully {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136684), resourceCulture);
            }
        }
        
        public static string LicenseExpired {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136746), resourceCulture);
            }
        }
        
        public static string LicenseExpiredDetail {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136778), resourceCulture);
            }
        }
        
        public static string LicenseFile {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136822), resourceCulture);
            }
        }
        
        public static string LicenseKey {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136848), resourceCulture);
            }
        }
        
        public static string LicenseType {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136872), resourceCulture);
            }
        }
        
        public static string Licnsensed {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136898), resourceCulture);
            }
        }
        
        public static string LinkSampleTemplates {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136922), resourceCulture);
            }
        }
        
        public static string List {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(3880), resourceCulture);
            }
        }
        
        public static string LiveChat {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136964), resourceCulture);
            }
        }
        
        public static string LiveChatURL {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(136984), resourceCulture);
            }
        }
        
        public static string LoadingSheet {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137010), resourceCulture);
            }
        }
        
        public static string LookupHowToLine1 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137038), resourceCulture);
            }
        }
        
        public static string LookupHowToLine2 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137074), resourceCulture);
            }
        }
        
        public static string LookupHowToLine3 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137110), resourceCulture);
            }
        }
        
        public static string LookupHowToLine4 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137146), resourceCulture);
            }
        }
        
        public static string LookupSampleTemplatePath {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137182), resourceCulture);
            }
        }
        
        public static string MandatoryFieldError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137234), resourceCulture);
            }
        }
        
        public static string MandatoryFields {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137276), resourceCulture);
            }
        }
        
        public static string MandatoryFieldsNotMapped {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137310), resourceCulture);
            }
        }
        
        public static string Mapping {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137362), resourceCulture);
            }
        }
        
        public static string MappingDeleted {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137380), resourceCulture);
            }
        }
        
        public static string MappingDeletedMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137412), resourceCulture);
            }
        }
        
        public static string MappingSaved {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137458), resourceCulture);
            }
        }
        
        public static string MappingSavedMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137486), resourceCulture);
            }
        }
        
        public static string Maximize {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137528), resourceCulture);
            }
        }
        
        public static string MaximumLimitReached {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137548), resourceCulture);
            }
        }
        
        public static string MaximumLimitReachedMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137590), resourceCulture);
            }
        }
        
        public static string Migration {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137646), resourceCulture);
            }
        }
        
        public static string MigrationDesktop {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137668), resourceCulture);
            }
        }
        
        public static string MigrationOnline {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137704), resourceCulture);
            }
        }
        
        public static string MigrationReviewMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137738), resourceCulture);
            }
        }
        
        public static string MigrationStep1Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137786), resourceCulture);
            }
        }
        
        public static string MigrationStep2Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137828), resourceCulture);
            }
        }
        
        public static string MigrationStep3Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137870), resourceCulture);
            }
        }
        
        public static string MigrationStep4Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137912), resourceCulture);
            }
        }
        
        public static string MigrationStep5Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137954), resourceCulture);
            }
        }
        
        public static string Minimize {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(137996), resourceCulture);
            }
        }
        
        public static string More {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(138016), resourceCulture);
            }
        }
        
        public static string Name {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(EncodedStrings.StringDecoder.Decode(3908), resourceCulture);
            }
        }
    }
}
