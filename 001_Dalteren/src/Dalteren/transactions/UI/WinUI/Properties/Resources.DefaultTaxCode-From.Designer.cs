namespace Dalteren.transactions.UI.WinUI.Properties {
    public partial class Resources {

        public static string DefaultTaxCode {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DefaultTaxCode", resourceCulture);
            }
        }
        
        public static string DefaultTaxCode_Desc {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DefaultTaxCode_Desc", resourceCulture);
            }
        }
        
        public static string DefaultTaxItemMissing {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DefaultTaxItemMissing", resourceCulture);
            }
        }
        
        public static string Delete {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeleteAll {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DeleteAll", resourceCulture);
            }
        }
        
        public static string Deleted {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Deleted", resourceCulture);
            }
        }
        
        public static string DeleteDesc {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DeleteDesc", resourceCulture);
            }
        }
        
        public static string DeletedSuccessfully {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DeletedSuccessfully", resourceCulture);
            }
        }
        
        public static string DeleteGuideURL {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DeleteGuideURL", resourceCulture);
            }
        }
        
        public static string DeleteTrialLimit {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DeleteTrialLimit", resourceCulture);
            }
        }
        
        public static string DeleteTrialLimits {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DeleteTrialLimits", resourceCulture);
            }
        }
        
        public static string DependentFieldError {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DependentFieldError", resourceCulture);
            }
        }
        
        public static string Detail {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Detail", resourceCulture);
            }
        }
        
        public static string DisableUpdate {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DisableUpdate", resourceCulture);
            }
        }
        
        public static string DisconnectCurrentCompany {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DisconnectCurrentCompany", resourceCulture);
            }
        }
        
        public static string Do_You_Want_To_Delete {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Do_You_Want_To_Delete", resourceCulture);
            }
        }
        
        public static string Download {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Download", resourceCulture);
            }
        }
        
        public static string DownloadAgain {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DownloadAgain", resourceCulture);
            }
        }
        
        public static string DownloadErrorReport {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DownloadErrorReport", resourceCulture);
            }
        }
        
        public static string DownloadSettings {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DownloadSettings", resourceCulture);
            }
        }
        
        public static string DownloadSuccessReport {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DownloadSuccessReport", resourceCulture);
            }
        }
        
        public static string DownloadTo {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DownloadTo", resourceCulture);
            }
        }
        
        public static string DropBox {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DropBox", resourceCulture);
            }
        }
        
        public static string DropBoxSettingsHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DropBoxSettingsHeader", resourceCulture);
            }
        }
        
        public static string DropBoxSettingsMessage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DropBoxSettingsMessage", resourceCulture);
            }
        }
        
        public static string DuplicateReferenceList {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DuplicateReferenceList", resourceCulture);
            }
        }
        
        public static string DuplicateReferenceTransaction {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DuplicateReferenceTransaction", resourceCulture);
            }
        }
        
        public static string Edit {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        public static string Email {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string EmailId {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EmailId", resourceCulture);
            }
        }
        
        public static string EmailSettings {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EmailSettings", resourceCulture);
            }
        }
        
        public static string EmailSettingsHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EmailSettingsHeader", resourceCulture);
            }
        }
        
        public static string EmailSettingsMessage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EmailSettingsMessage", resourceCulture);
            }
        }
        
        public static string EnableColumnBasedMultiLine {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EnableColumnBasedMultiLine", resourceCulture);
            }
        }
        
        public static string EnableColumnBasedMultiLine_Desc {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EnableColumnBasedMultiLine_Desc", resourceCulture);
            }
        }
        
        public static string EnableDebug {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EnableDebug", resourceCulture);
            }
        }
        
        public static string EnableDebugOptionInstruction {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EnableDebugOptionInstruction", resourceCulture);
            }
        }
        
        public static string EnableMutiUserMode {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EnableMutiUserMode", resourceCulture);
            }
        }
        
        public static string EncryptedData {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EncryptedData", resourceCulture);
            }
        }
        
        public static string EncryptingData {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EncryptingData", resourceCulture);
            }
        }
        
        public static string EnterFolderHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EnterFolderHeader", resourceCulture);
            }
        }
        
        public static string EnterFolderMessage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EnterFolderMessage", resourceCulture);
            }
        }
        
        public static string EnterNewName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EnterNewName", resourceCulture);
            }
        }
        
        public static string EnterValidLicenseKey {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EnterValidLicenseKey", resourceCulture);
            }
        }
        
        public static string Entity {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Entity", resourceCulture);
            }
        }
        
        public static string EntityField {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EntityField", resourceCulture);
            }
        }
        
        public static string Error {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string Error_Handling_Mode {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Error_Handling_Mode", resourceCulture);
            }
        }
        
        public static string Error_Handling_Mode_Desc {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Error_Handling_Mode_Desc", resourceCulture);
            }
        }
        
        public static string Error_Opening_File_Folder {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Error_Opening_File_Folder", resourceCulture);
            }
        }
        
        public static string ErrorDetail {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ErrorDetail", resourceCulture);
            }
        }
        
        public static string ErrorFileName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ErrorFileName", resourceCulture);
            }
        }
        
        public static string ErrorInConversion {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ErrorInConversion", resourceCulture);
            }
        }
        
        public static string ErrorLog {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ErrorLog", resourceCulture);
            }
        }
        
        public static string ErrorReportMessage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ErrorReportMessage", resourceCulture);
            }
        }
        
        public static string EXCEL {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("EXCEL", resourceCulture);
            }
        }
        
        public static string Exit {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        public static string ExpiredOn {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExpiredOn", resourceCulture);
            }
        }
        
        public static string Export {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        public static string Export_Backup {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Export_Backup", resourceCulture);
            }
        }
        
        public static string ExportDesc {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExportDesc", resourceCulture);
            }
        }
        
        public static string ExportEdit {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExportEdit", resourceCulture);
            }
        }
        
        public static string ExportEntities {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExportEntities", resourceCulture);
            }
        }
        
        public static string ExportFilterLabel1 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExportFilterLabel1", resourceCulture);
            }
        }
        
        public static string ExportFilterLabel2 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExportFilterLabel2", resourceCulture);
            }
        }
        
        public static string ExportGuideURL {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExportGuideURL", resourceCulture);
            }
        }
        
        public static string ExportMappings {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExportMappings", resourceCulture);
            }
        }
        
        public static string ExportMappingSuccess {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExportMappingSuccess", resourceCulture);
            }
        }
        
        public static string ExportMessageFormat {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExportMessageFormat", resourceCulture);
            }
        }
        
        public static string ExportMode {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExportMode", resourceCulture);
            }
        }
        
        public static string ExportModeHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExportModeHeader", resourceCulture);
            }
        }
        
        public static string ExportModeMessage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExportModeMessage", resourceCulture);
            }
        }
        
        public static string ExportTrialLimits {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ExportTrialLimits", resourceCulture);
            }
        }
        
        public static string FeatureNotAvailableInThisVersion {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FeatureNotAvailableInThisVersion", resourceCulture);
            }
        }
        
        public static string FeatureNotAvailableInTrialVersion {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FeatureNotAvailableInTrialVersion", resourceCulture);
            }
        }
        
        public static string FieldRequired {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FieldRequired", resourceCulture);
            }
        }
        
        public static string File {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }
        
        public static string File_Column_List {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("File_Column_List", resourceCulture);
            }
        }
        
        public static string File_Format {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("File_Format", resourceCulture);
            }
        }
        
        public static string FileCoulmnHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FileCoulmnHeader", resourceCulture);
            }
        }
        
        public static string FileDetails {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FileDetails", resourceCulture);
            }
        }
        
        public static string FileFormat {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FileFormat", resourceCulture);
            }
        }
        
        public static string FileHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FileHeader", resourceCulture);
            }
        }
        
        public static string FileTaxCode {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FileTaxCode", resourceCulture);
            }
        }
        
        public static string FileText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FileText", resourceCulture);
            }
        }
        
        public static string Filter {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filter", resourceCulture);
            }
        }
        
        public static string FiltersApplied {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FiltersApplied", resourceCulture);
            }
        }
        
        public static string Fix {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Fix", resourceCulture);
            }
        }
        
        public static string Folder {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Folder", resourceCulture);
            }
        }
        
        public static string FooterCopyRightText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FooterCopyRightText", resourceCulture);
            }
        }
        
        public static string Frequency {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Frequency", resourceCulture);
            }
        }
        
        public static string From {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }
    }
}
