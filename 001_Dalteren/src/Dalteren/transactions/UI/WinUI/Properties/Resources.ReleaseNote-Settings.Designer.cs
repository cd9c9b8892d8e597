namespace Dalteren.transactions.UI.WinUI.Properties {
    
    public partial class Resources {
        
        public static string ReleaseNote_Updated {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ReleaseNote_Updated", resourceCulture);
            }
        }
        
        public static string ReleaseNotes {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ReleaseNotes", resourceCulture);
            }
        }
        
        public static string RemainMeLater {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("RemainMeLater", resourceCulture);
            }
        }
        
        public static string Remove_Selected_Filters {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Remove_Selected_Filters", resourceCulture);
            }
        }

        public static string Renew {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Renew", resourceCulture);
            }
        }
        
        public static string RenewURL {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("RenewURL", resourceCulture);
            }
        }
        
        public static string Report {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Report", resourceCulture);
            }
        }
        
        public static string ReportName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ReportName", resourceCulture);
            }
        }
        
        public static string ReportNameHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ReportNameHeader", resourceCulture);
            }
        }
        
        public static string ReportNameMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ReportNameMessage", resourceCulture);
            }
        }
        
        public static string Reset {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        public static string Restore {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Restore", resourceCulture);
            }
        }
        
        public static string Review {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Review", resourceCulture);
            }
        }
        
        public static string ReviewCaption {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ReviewCaption", resourceCulture);
            }
        }
        
        public static string ReviewFootNotes {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ReviewFootNotes", resourceCulture);
            }
        }
        
        public static string ReviewMapping {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ReviewMapping", resourceCulture);
            }
        }
        
        public static string ReviewText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ReviewText", resourceCulture);
            }
        }
        
        public static string RunNow {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("RunNow", resourceCulture);
            }
        }
        
        public static string Dalteren_Field_List {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Dalteren_Field_List", resourceCulture);
            }
        }
        
        public static string DalterenDefaultMapping {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DalterenDefaultMapping", resourceCulture);
            }
        }
        
        public static string DalterenHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DalterenHeader", resourceCulture);
            }
        }
        
        public static string TalriVo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("TalriVo", resourceCulture);
            }
        }
        
        public static string SampleTemplates {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SampleTemplates", resourceCulture);
            }
        }
        
        public static string SampleTemplatesPath {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SampleTemplatesPath", resourceCulture);
            }
        }
        
        public static string Save {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string Saved {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Saved", resourceCulture);
            }
        }
        
        public static string SavedMapping {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SavedMapping", resourceCulture);
            }
        }
        
        public static string SavedMappingHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SavedMappingHeader", resourceCulture);
            }
        }
        
        public static string SavedMappingMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SavedMappingMessage", resourceCulture);
            }
        }
        
        public static string SavedSuccessfully {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SavedSuccessfully", resourceCulture);
            }
        }
        
        public static string SaveMapping {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SaveMapping", resourceCulture);
            }
        }
        
        public static string SaveSchedule {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SaveSchedule", resourceCulture);
            }
        }
        
        public static string Schedule {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Schedule", resourceCulture);
            }
        }
        
        public static string ScheduleDeleteConfirmation {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ScheduleDeleteConfirmation", resourceCulture);
            }
        }
        
        public static string ScheduleExistsMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ScheduleExistsMessage", resourceCulture);
            }
        }
        
        public static string SchedulesStopped {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SchedulesStopped", resourceCulture);
            }
        }
        
        public static string ScheduleStarted {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ScheduleStarted", resourceCulture);
            }
        }
        
        public static string Screensharing {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Screensharing", resourceCulture);
            }
        }
        
        public static string ScreensharingUrl {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("ScreensharingUrl", resourceCulture);
            }
        }
        
        public static string Search {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        public static string SearchByRefNo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SearchByRefNo", resourceCulture);
            }
        }
        
        public static string SearchDelete {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SearchDelete", resourceCulture);
            }
        }
        
        public static string SearchExport {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SearchExport", resourceCulture);
            }
        }
        
        public static string Searching {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Searching", resourceCulture);
            }
        }
        
        public static string Security {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Security", resourceCulture);
            }
        }
        
        public static string SecurityWebsite {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SecurityWebsite", resourceCulture);
            }
        }
        
        public static string Select {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        public static string Select_QuickBooks_Entity {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Select_QuickBooks_Entity", resourceCulture);
            }
        }
        
        public static string Select_Template {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Select_Template", resourceCulture);
            }
        }
        
        public static string SelectAction {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SelectAction", resourceCulture);
            }
        }
        
        public static string SelectActivity {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SelectActivity", resourceCulture);
            }
        }
        
        public static string SelectActivityMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SelectActivityMessage", resourceCulture);
            }
        }
        
        public static string SelectExportFolder {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SelectExportFolder", resourceCulture);
            }
        }
        
        public static string SelectFile {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SelectFile", resourceCulture);
            }
        }
        
        public static string SelectImportFolder {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SelectImportFolder", resourceCulture);
            }
        }
        
        public static string SelectPdfFile {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SelectPdfFile", resourceCulture);
            }
        }
        
        public static string SelectSheet {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SelectSheet", resourceCulture);
            }
        }
        
        public static string SelectTransactionOrList {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SelectTransactionOrList", resourceCulture);
            }
        }
        
        public static string SendReport {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SendReport", resourceCulture);
            }
        }
        
        public static string SendReportInstruction {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SendReportInstruction", resourceCulture);
            }
        }
        
        public static string SendToQB {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SendToQB", resourceCulture);
            }
        }
        
        public static string SerialNo {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SerialNo", resourceCulture);
            }
        }
        
        public static string Settiings_Account {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settiings_Account", resourceCulture);
            }
        }
        
        public static string Settings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        public static string Settings_Apply_Customer_Price_Level {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Apply_Customer_Price_Level", resourceCulture);
            }
        }
        
        public static string Settings_Apply_Customer_Price_Level_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Apply_Customer_Price_Level_Desc", resourceCulture);
            }
        }
        
        public static string Settings_Assign_Ref_No {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Assign_Ref_No", resourceCulture);
            }
        }
        
        public static string Settings_Assign_Ref_No_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Assign_Ref_No_Desc", resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Account {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Auto_Creation_Account", resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Account_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Auto_Creation_Account_Desc", resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Class {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Auto_Creation_Class", resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Class_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Auto_Creation_Class_Desc", resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Customer {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Auto_Creation_Customer", resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Customer_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Auto_Creation_Customer_Desc", resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Employee {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Auto_Creation_Employee", resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Employee_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Auto_Creation_Employee_Desc", resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Product {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Auto_Creation_Product", resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Product_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Auto_Creation_Product_Desc", resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Vendor {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Auto_Creation_Vendor", resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Vendor_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Auto_Creation_Vendor_Desc", resourceCulture);
            }
        }
        
        public static string Settings_Convert_Negative_Amount {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Convert_Negative_Amount", resourceCulture);
            }
        }
        
        public static string Settings_Convert_Negative_Amount_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Convert_Negative_Amount_Desc", resourceCulture);
            }
        }
        
        public static string Settings_Customer_Vendor_Emoloyee {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Customer_Vendor_Emoloyee", resourceCulture);
            }
        }
        
        public static string Settings_Date_Format {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Date_Format", resourceCulture);
            }
        }
        
        public static string Settings_Date_Format_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Date_Format_Desc", resourceCulture);
            }
        }
        
        public static string Settings_Default_Deposit_Entity {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Default_Deposit_Entity", resourceCulture);
            }
        }
        
        public static string Settings_Default_Deposit_Entity_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Default_Deposit_Entity_Desc", resourceCulture);
            }
        }
        
        public static string Settings_Default_Discount_Account {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Default_Discount_Account", resourceCulture);
            }
        }
        
        public static string Settings_Default_Discount_Account_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Default_Discount_Account_Desc", resourceCulture);
            }
        }
        
        public static string Settings_Default_Discount_Item {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Default_Discount_Item", resourceCulture);
            }
        }
        
        public static string Settings_Default_Discount_Item_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Settings_Default_Discount_Item_Desc", resourceCulture);
            }
        }
    }
}
