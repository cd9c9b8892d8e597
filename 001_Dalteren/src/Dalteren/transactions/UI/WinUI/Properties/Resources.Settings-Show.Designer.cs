namespace Dalteren.transactions.UI.WinUI.Properties {
    public partial class Resources {

        public static string Settings_Default_Handling_Charge_Account {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(16818), resourceCulture);
            }
        }

        public static string Settings_Default_Handling_Charge_Account_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(16902), resourceCulture);
            }
        }

        public static string Settings_Default_Handling_Charge_Item {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(16996), resourceCulture);
            }
        }

        public static string Settings_Default_Handling_Charge_Item_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(17074), resourceCulture);
            }
        }

        public static string Settings_Default_Journal_Entry_Entity {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(17162), resourceCulture);
            }
        }

        public static string Settings_Default_Journal_Entry_Entity_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(17240), resourceCulture);
            }
        }

        public static string Settings_Default_Shipping_Charge_Account {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(17328), resourceCulture);
            }
        }

        public static string Settings_Default_Shipping_Charge_Account_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(17412), resourceCulture);
            }
        }

        public static string Settings_Default_Shipping_Charge_Item {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(17506), resourceCulture);
            }
        }

        public static string Settings_Default_Shipping_Charge_Item_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(17584), resourceCulture);
            }
        }

        public static string Settings_Default_Tax_Item {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(17672), resourceCulture);
            }
        }

        public static string Settings_Default_Tax_Item_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(17726), resourceCulture);
            }
        }

        public static string Settings_Default_Time_Tracking_Entity {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(17790), resourceCulture);
            }
        }

        public static string Settings_Default_Time_Tracking_Entity_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(17868), resourceCulture);
            }
        }

        public static string Settings_EnableQBOMigration {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(17956), resourceCulture);
            }
        }

        public static string Settings_EnableQBOMigration_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18014), resourceCulture);
            }
        }

        public static string Settings_Find_Account_By {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18082), resourceCulture);
            }
        }

        public static string Settings_Find_Account_By_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18134), resourceCulture);
            }
        }

        public static string Settings_Find_Class_By {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18196), resourceCulture);
            }
        }

        public static string Settings_Find_Class_By_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18244), resourceCulture);
            }
        }

        public static string Settings_Find_Customer_By {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18302), resourceCulture);
            }
        }

        public static string Settings_Find_Customer_By_Custom_Field {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18356), resourceCulture);
            }
        }

        public static string Settings_Find_Customer_By_Custom_Field_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18436), resourceCulture);
            }
        }

        public static string Settings_Find_Customer_By_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18526), resourceCulture);
            }
        }

        public static string Settings_Find_Duplicates {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18590), resourceCulture);
            }
        }

        public static string Settings_Find_Duplicates_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18642), resourceCulture);
            }
        }

        public static string Settings_Find_Employee_By {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18704), resourceCulture);
            }
        }

        public static string Settings_Find_Employee_By_Custom_Field {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18758), resourceCulture);
            }
        }

        public static string Settings_Find_Employee_By_Custom_Field_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18838), resourceCulture);
            }
        }

        public static string Settings_Find_Employee_By_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18928), resourceCulture);
            }
        }

        public static string Settings_Find_Product_By {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(18992), resourceCulture);
            }
        }

        public static string Settings_Find_Product_By_Custom_Field {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19044), resourceCulture);
            }
        }

        public static string Settings_Find_Product_By_Custom_Field_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19122), resourceCulture);
            }
        }

        public static string Settings_Find_Product_By_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19210), resourceCulture);
            }
        }

        public static string Settings_Find_TaxCode_By {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19272), resourceCulture);
            }
        }

        public static string Settings_Find_TaxCode_By_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19324), resourceCulture);
            }
        }

        public static string Settings_Find_Vendor_By {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19386), resourceCulture);
            }
        }

        public static string Settings_Find_Vendor_By_Custom_Field {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19436), resourceCulture);
            }
        }

        public static string Settings_Find_Vendor_By_Custom_Field_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19512), resourceCulture);
            }
        }

        public static string Settings_Find_Vendor_By_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19598), resourceCulture);
            }
        }

        public static string Settings_General {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19658), resourceCulture);
            }
        }

        public static string Settings_Handle_Duplicates {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19694), resourceCulture);
            }
        }

        public static string Settings_Handle_Duplicates_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19750), resourceCulture);
            }
        }

        public static string Settings_Handle_List_Duplicates {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19816), resourceCulture);
            }
        }

        public static string Settings_Handle_List_Duplicates_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19882), resourceCulture);
            }
        }

        public static string Settings_Journal_Deposits_TimeTracking {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(19958), resourceCulture);
            }
        }

        public static string Settings_Lookup {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20038), resourceCulture);
            }
        }

        public static string Settings_Lookup_For {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20072), resourceCulture);
            }
        }

        public static string Settings_Misc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20114), resourceCulture);
            }
        }

        public static string Settings_Payment_Apply {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20144), resourceCulture);
            }
        }

        public static string Settings_Payment_Apply_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20192), resourceCulture);
            }
        }

        public static string Settings_Payment_Validation {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20250), resourceCulture);
            }
        }

        public static string Settings_Payment_Validation_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20308), resourceCulture);
            }
        }

        public static string Settings_Process_Each_Line {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20376), resourceCulture);
            }
        }

        public static string Settings_Process_Each_Line_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20432), resourceCulture);
            }
        }

        public static string Settings_Product {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20498), resourceCulture);
            }
        }

        public static string Settings_Product_Asset_Account {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20534), resourceCulture);
            }
        }

        public static string Settings_Product_Asset_Account_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20598), resourceCulture);
            }
        }

        public static string Settings_Product_Asset_Count {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20672), resourceCulture);
            }
        }

        public static string Settings_Product_Asset_Count_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20732), resourceCulture);
            }
        }

        public static string Settings_Product_COGS_Account {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20802), resourceCulture);
            }
        }

        public static string Settings_Product_COGS_Account_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20864), resourceCulture);
            }
        }

        public static string Settings_Product_Expense_Account {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(20936), resourceCulture);
            }
        }

        public static string Settings_Product_Expense_Account_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21004), resourceCulture);
            }
        }

        public static string Settings_Product_Income_Account {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21082), resourceCulture);
            }
        }

        public static string Settings_Product_Income_Account_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21148), resourceCulture);
            }
        }

        public static string Settings_Product_Service_Account {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21224), resourceCulture);
            }
        }

        public static string Settings_Product_Service_Account_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21292), resourceCulture);
            }
        }

        public static string Settings_Product_Type {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21370), resourceCulture);
            }
        }

        public static string Settings_Product_Type_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21416), resourceCulture);
            }
        }

        public static string Settings_QB_User_Version {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21472), resourceCulture);
            }
        }

        public static string Settings_QB_User_Version_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21524), resourceCulture);
            }
        }

        public static string Settings_SkipUoMForTransactions {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21586), resourceCulture);
            }
        }

        public static string Settings_SkipUoMForTransactions_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21652), resourceCulture);
            }
        }

        public static string Settings_Tax {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21728), resourceCulture);
            }
        }

        public static string Settings_Transactions {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21756), resourceCulture);
            }
        }

        public static string SettingsApplied {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21802), resourceCulture);
            }
        }

        public static string SettingsDownloaded {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21836), resourceCulture);
            }
        }

        public static string SettingsUploaded {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21876), resourceCulture);
            }
        }

        public static string SFTP {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21912), resourceCulture);
            }
        }

        public static string SFTPSettingsHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21924), resourceCulture);
            }
        }

        public static string SFTPSettingsMessage {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(21964), resourceCulture);
            }
        }

        public static string Sheet {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(22006), resourceCulture);
            }
        }

        public static string ShippingAndDiscount {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(22020), resourceCulture);
            }
        }

        public static string Show {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(22062), resourceCulture);
            }
        }

        public static string Show_Custom_Fields {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(22074), resourceCulture);
            }
        }

        public static string Show_Custom_Fields_Desc {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(22114), resourceCulture);
            }
        }

        public static string Show_Customer_Account_Number {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(StringProtection.StringTable.Decode(22164), resourceCulture);
            }
        }
    }
}
