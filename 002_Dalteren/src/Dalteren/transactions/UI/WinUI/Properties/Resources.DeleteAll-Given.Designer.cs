namespace Dalteren.transactions.UI.WinUI.Properties {
    public partial class Resources {

        #region Strings

        public static string DeleteAll {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(131690), resourceCulture);
            }
        }
        
        public static string Deleted {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(131712), resourceCulture);
            }
        }
        
        public static string DeleteDesc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(131730), resourceCulture);
            }
        }
        
        public static string DeletedSuccessfully {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(131754), resourceCulture);
            }
        }
        
        public static string DeleteGuideURL {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(131796), resourceCulture);
            }
        }
        
        public static string DeleteTrialLimit {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(131828), resourceCulture);
            }
        }
        
        public static string DeleteTrialLimits {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(131864), resourceCulture);
            }
        }
        
        public static string DependentFieldError {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(131902), resourceCulture);
            }
        }
        
        public static string Detail {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(131944), resourceCulture);
            }
        }
        
        public static string DisableUpdate {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(131960), resourceCulture);
            }
        }
        
        public static string DisconnectCurrentCompany {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(131990), resourceCulture);
            }
        }
        
        public static string Do_You_Want_To_Delete {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132042), resourceCulture);
            }
        }
        
        public static string Download {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132088), resourceCulture);
            }
        }
        
        public static string DownloadAgain {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132108), resourceCulture);
            }
        }
        
        public static string DownloadErrorReport {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132138), resourceCulture);
            }
        }
        
        public static string DownloadSettings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132180), resourceCulture);
            }
        }
        
        public static string DownloadSuccessReport {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132216), resourceCulture);
            }
        }
        
        public static string DownloadTo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132262), resourceCulture);
            }
        }
        
        public static string DropBox {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132286), resourceCulture);
            }
        }
        
        public static string DropBoxSettingsHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132304), resourceCulture);
            }
        }
        
        public static string DropBoxSettingsMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132350), resourceCulture);
            }
        }
        
        public static string DuplicateReferenceList {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132398), resourceCulture);
            }
        }
        
        public static string DuplicateReferenceTransaction {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132446), resourceCulture);
            }
        }
        
        public static string Edit {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132508), resourceCulture);
            }
        }
        
        public static string Email {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(29224), resourceCulture);
            }
        }
        
        public static string EmailId {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132520), resourceCulture);
            }
        }
        
        public static string EmailSettings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132538), resourceCulture);
            }
        }
        
        public static string EmailSettingsHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132568), resourceCulture);
            }
        }
        
        public static string EmailSettingsMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132610), resourceCulture);
            }
        }
        
        public static string EnableColumnBasedMultiLine {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132654), resourceCulture);
            }
        }
        
        public static string EnableColumnBasedMultiLine_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132710), resourceCulture);
            }
        }
        
        public static string EnableDebug {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132776), resourceCulture);
            }
        }
        
        public static string EnableDebugOptionInstruction {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132802), resourceCulture);
            }
        }
        
        public static string EnableMutiUserMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132862), resourceCulture);
            }
        }
        
        public static string EncryptedData {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132902), resourceCulture);
            }
        }
        
        public static string EncryptingData {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132932), resourceCulture);
            }
        }
        
        public static string EnterFolderHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(132964), resourceCulture);
            }
        }

        public static string EnterFolderMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133002), resourceCulture);
            }
        }
        
        public static string EnterNewName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133042), resourceCulture);
            }
        }
        
        public static string EnterValidLicenseKey {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133070), resourceCulture);
            }
        }
        
        public static string Entity {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(25222), resourceCulture);
            }
        }
        
        public static string EntityField {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133114), resourceCulture);
            }
        }
        
        public static string Error {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(23762), resourceCulture);
            }
        }
        
        public static string Error_Handling_Mode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133140), resourceCulture);
            }
        }
        
        public static string Error_Handling_Mode_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133182), resourceCulture);
            }
        }
        
        public static string Error_Opening_File_Folder {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133234), resourceCulture);
            }
        }
        
        public static string ErrorDetail {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133288), resourceCulture);
            }
        }
        
        public static string ErrorFileName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133314), resourceCulture);
            }
        }
        
        public static string ErrorInConversion {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133344), resourceCulture);
            }
        }
        
        public static string ErrorLog {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133382), resourceCulture);
            }
        }
        
        public static string ErrorReportMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133402), resourceCulture);
            }
        }
        
        public static string EXCEL {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133442), resourceCulture);
            }
        }
        
        public static string Exit {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133456), resourceCulture);
            }
        }
        
        public static string ExpiredOn {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133468), resourceCulture);
            }
        }
        
        public static string Export {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133490), resourceCulture);
            }
        }
        
        public static string Export_Backup {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133506), resourceCulture);
            }
        }
        
        public static string ExportDesc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133536), resourceCulture);
            }
        }
        
        public static string ExportEdit {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133560), resourceCulture);
            }
        }
        
        public static string ExportEntities {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133584), resourceCulture);
            }
        }
        
        public static string ExportFilterLabel1 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133616), resourceCulture);
            }
        }
        
        public static string ExportFilterLabel2 {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133656), resourceCulture);
            }
        }
        
        public static string ExportGuideURL {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133696), resourceCulture);
            }
        }
        
        public static string ExportMappings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133728), resourceCulture);
            }
        }
        
        public static string ExportMappingSuccess {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133760), resourceCulture);
            }
        }
        
        public static string ExportMessageFormat {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133804), resourceCulture);
            }
        }
        
        public static string ExportMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133846), resourceCulture);
            }
        }
        
        public static string ExportModeHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133870), resourceCulture);
            }
        }
        
        public static string ExportModeMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133906), resourceCulture);
            }
        }
        
        public static string ExportTrialLimits {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133944), resourceCulture);
            }
        }
        
        public static string FeatureNotAvailableInThisVersion {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(133982), resourceCulture);
            }
        }
        
        public static string FeatureNotAvailableInTrialVersion {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134050), resourceCulture);
            }
        }
        
        public static string FieldRequired {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134120), resourceCulture);
            }
        }
        
        public static string File {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(61880), resourceCulture);
            }
        }
        
        public static string File_Column_List {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134150), resourceCulture);
            }
        }
        
        public static string File_Format {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134186), resourceCulture);
            }
        }
        
        public static string FileCoulmnHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134212), resourceCulture);
            }
        }
        
        public static string FileDetails {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134248), resourceCulture);
            }
        }
        
        public static string FileFormat {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134274), resourceCulture);
            }
        }
        
        public static string FileHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134298), resourceCulture);
            }
        }
        
        public static string FileTaxCode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134322), resourceCulture);
            }
        }
        
        public static string FileText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134348), resourceCulture);
            }
        }
        
        public static string Filter {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134368), resourceCulture);
            }
        }
        
        public static string FiltersApplied {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134384), resourceCulture);
            }
        }
        
        public static string Fix {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134416), resourceCulture);
            }
        }
        
        public static string Folder {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134426), resourceCulture);
            }
        }
        
        public static string FooterCopyRightText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134442), resourceCulture);
            }
        }
        
        public static string Frequency {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134484), resourceCulture);
            }
        }
        
        public static string From {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134506), resourceCulture);
            }
        }
        
        public static string FTP {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134518), resourceCulture);
            }
        }
        
        public static string FTP_SFTP {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134528), resourceCulture);
            }
        }
        
        public static string FTP_SFTP_Settings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134548), resourceCulture);
            }
        }
        
        public static string FTPSettingsHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134586), resourceCulture);
            }
        }
        
        public static string FTPSettingsMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134624), resourceCulture);
            }
        }
        
        public static string FullScreenMode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134664), resourceCulture);
            }
        }
        
        public static string GetDiscount {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134696), resourceCulture);
            }
        }
        
        public static string Given_Entity_Not_Found {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(134722), resourceCulture);
            }
        }
        #endregion
    }
}
