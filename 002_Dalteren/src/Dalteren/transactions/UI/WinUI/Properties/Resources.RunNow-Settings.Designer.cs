namespace Dalteren.transactions.UI.WinUI.Properties {
    public partial class Resources {
        
        public static string RunNow {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141292), resourceCulture);
            }
        }
        
        public static string Dalteren_Field_List {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141308), resourceCulture);
            }
        }
        
        public static string DalterenDefaultMapping {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141348), resourceCulture);
            }
        }
        
        public static string DalterenHeader {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141394), resourceCulture);
            }
        }
        
        public static string DalteRenTransactions {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(370), resourceCulture);
            }
        }
        
        public static string SampleTemplates {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141424), resourceCulture);
            }
        }
        
        public static string SampleTemplatesPath {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141458), resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141500), resourceCulture);
            }
        }
        
        public static string Saved {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141512), resourceCulture);
            }
        }
        
        public static string SavedMapping {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141526), resourceCulture);
            }
        }
        
        public static string SavedMappingHeader {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141554), resourceCulture);
            }
        }
        
        public static string SavedMappingMessage {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141594), resourceCulture);
            }
        }
        
        public static string SavedSuccessfully {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141636), resourceCulture);
            }
        }
        
        public static string SaveMapping {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141674), resourceCulture);
            }
        }
        
        public static string SaveSchedule {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141700), resourceCulture);
            }
        }
        
        public static string Schedule {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141728), resourceCulture);
            }
        }
        
        public static string ScheduleDeleteConfirmation {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141748), resourceCulture);
            }
        }
        
        public static string ScheduleExistsMessage {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141804), resourceCulture);
            }
        }
        
        public static string SchedulesStopped {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141850), resourceCulture);
            }
        }
        
        public static string ScheduleStarted {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141886), resourceCulture);
            }
        }
        
        public static string Screensharing {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141920), resourceCulture);
            }
        }
        
        public static string ScreensharingUrl {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141950), resourceCulture);
            }
        }
        
        public static string Search {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(141986), resourceCulture);
            }
        }
        
        public static string SearchByRefNo {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142002), resourceCulture);
            }
        }
        
        public static string SearchDelete {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142032), resourceCulture);
            }
        }
        
        public static string SearchExport {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142060), resourceCulture);
            }
        }
        
        public static string Searching {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142088), resourceCulture);
            }
        }
        
        public static string Security {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(62258), resourceCulture);
            }
        }
        
        public static string SecurityWebsite {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142110), resourceCulture);
            }
        }
        
        public static string Select {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142144), resourceCulture);
            }
        }
        
        public static string Select_QuickBooks_Entity {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142160), resourceCulture);
            }
        }
        
        public static string Select_Template {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142212), resourceCulture);
            }
        }
        
        public static string SelectAction {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142246), resourceCulture);
            }
        }
        
        public static string SelectActivity {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142274), resourceCulture);
            }
        }
        
        public static string SelectActivityMessage {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142306), resourceCulture);
            }
        }
        
        public static string SelectExportFolder {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142352), resourceCulture);
            }
        }
        
        public static string SelectFile {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142392), resourceCulture);
            }
        }
        
        public static string SelectImportFolder {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142416), resourceCulture);
            }
        }
        
        public static string SelectPdfFile {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142456), resourceCulture);
            }
        }
        
        public static string SelectSheet {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142486), resourceCulture);
            }
        }
        
        public static string SelectTransactionOrList {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142512), resourceCulture);
            }
        }
        
        public static string SendReport {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142562), resourceCulture);
            }
        }
        
        public static string SendReportInstruction {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142586), resourceCulture);
            }
        }
        
        public static string SendToQB {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142632), resourceCulture);
            }
        }
        
        public static string SerialNo {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142652), resourceCulture);
            }
        }
        
        public static string Settiings_Account {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142672), resourceCulture);
            }
        }
        
        public static string Settings {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142710), resourceCulture);
            }
        }
        
        public static string Settings_Apply_Customer_Price_Level {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142730), resourceCulture);
            }
        }
        
        public static string Settings_Apply_Customer_Price_Level_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142804), resourceCulture);
            }
        }
        
        public static string Settings_Assign_Ref_No {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142888), resourceCulture);
            }
        }
        
        public static string Settings_Assign_Ref_No_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142936), resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Account {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(142994), resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Account_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143058), resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Class {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143132), resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Class_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143192), resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Customer {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143262), resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Customer_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143328), resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Employee {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143404), resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Employee_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143470), resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Product {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143546), resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Product_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143610), resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Vendor {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143684), resourceCulture);
            }
        }
        
        public static string Settings_Auto_Creation_Vendor_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143746), resourceCulture);
            }
        }
        
        public static string Settings_Convert_Negative_Amount {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143818), resourceCulture);
            }
        }
        
        public static string Settings_Convert_Negative_Amount_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143886), resourceCulture);
            }
        }
        
        public static string Settings_Customer_Vendor_Emoloyee {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(143964), resourceCulture);
            }
        }
        
        public static string Settings_Date_Format {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144034), resourceCulture);
            }
        }
        
        public static string Settings_Date_Format_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144078), resourceCulture);
            }
        }
        
        public static string Settings_Default_Deposit_Entity {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144132), resourceCulture);
            }
        }
        
        public static string Settings_Default_Deposit_Entity_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144198), resourceCulture);
            }
        }
        
        public static string Settings_Default_Discount_Account {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144274), resourceCulture);
            }
        }
        
        public static string Settings_Default_Discount_Account_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144344), resourceCulture);
            }
        }
        
        public static string Settings_Default_Discount_Item {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144424), resourceCulture);
            }
        }
        
        public static string Settings_Default_Discount_Item_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144488), resourceCulture);
            }
        }
        
        public static string Settings_Default_Handling_Charge_Account {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144562), resourceCulture);
            }
        }
        
        public static string Settings_Default_Handling_Charge_Account_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144646), resourceCulture);
            }
        }
        
        public static string Settings_Default_Handling_Charge_Item {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144740), resourceCulture);
            }
        }
        
        public static string Settings_Default_Handling_Charge_Item_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144818), resourceCulture);
            }
        }
        
        public static string Settings_Default_Journal_Entry_Entity {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144906), resourceCulture);
            }
        }
        
        public static string Settings_Default_Journal_Entry_Entity_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(144984), resourceCulture);
            }
        }
        
        public static string Settings_Default_Shipping_Charge_Account {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(145072), resourceCulture);
            }
        }
        
        public static string Settings_Default_Shipping_Charge_Account_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(145156), resourceCulture);
            }
        }
        
        public static string Settings_Default_Shipping_Charge_Item {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(145250), resourceCulture);
            }
        }
        
        public static string Settings_Default_Shipping_Charge_Item_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(145328), resourceCulture);
            }
        }
        
        public static string Settings_Default_Tax_Item {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(145416), resourceCulture);
            }
        }
        
        public static string Settings_Default_Tax_Item_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(145470), resourceCulture);
            }
        }
        
        public static string Settings_Default_Time_Tracking_Entity {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(145534), resourceCulture);
            }
        }
        
        public static string Settings_Default_Time_Tracking_Entity_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(145612), resourceCulture);
            }
        }
        
        public static string Settings_EnableQBOMigration {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(145700), resourceCulture);
            }
        }
        
        public static string Settings_EnableQBOMigration_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(145758), resourceCulture);
            }
        }
        
        public static string Settings_Find_Account_By {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(145826), resourceCulture);
            }
        }
        
        public static string Settings_Find_Account_By_Desc {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(145878), resourceCulture);
            }
        }
        
        public static string Settings_Find_Class_By {
            get {
                return ResourceManager.GetString(ProtectedStrings.StringDecoder.Decode(145940), resourceCulture);
            }
        }
    }
}
