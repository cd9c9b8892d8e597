namespace Dalteren.transactions.UI.WinUI.Properties {
    using System.CodeDom.Compiler;
    using System.Resources;
    using System.Windows;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Show Filters.
        /// </summary>
        public static string Show_Filters {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22224), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only show summary line (no details).
        /// </summary>
        public static string Show_Only_Summary_Line {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22252), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Vendor Account Number.
        /// </summary>
        public static string Show_Vendor_Account_Number {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22300), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Account Number.
        /// </summary>
        public static string ShowAccountNumber {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22356), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uploaded files must include an account number field. This field is used during any account checks to ensure that funds or transactions are being added to the intended account.
        /// </summary>
        public static string ShowAccountNumber_Desc {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22394), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show All Fields.
        /// </summary>
        public static string ShowAllFields {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22442), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uploaded files must include credit card number, expiration, security code, and cardholder name.
        /// </summary>
        public static string ShowCreditCardFields {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22472), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uploaded files include last 4 digits of credit card numbers corresponding with each line.  This field is used during any credit card checks to ensure that a customer is paying from an approved credit card.
        /// </summary>
        public static string ShowCreditCardFields_Desc {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22516), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only show important fields.
        /// </summary>
        public static string ShowImportentFields {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22570), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Result.
        /// </summary>
        public static string ShowResult {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22612), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Unapplied Payments. 
        /// </summary>
        public static string ShowUnappliedPayments {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22636), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uploaded files must include balances for Private payments in QuickBooks online.
        /// </summary>
        public static string ShowUnappliedPayments_Desc {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22682), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Skip.
        /// </summary>
        public static string Skip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22738), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port.
        /// </summary>
        public static string SMTPPort {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22750), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMTP Port is required.
        /// </summary>
        public static string SMTPPortHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22770), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMTP Port is required.
        /// </summary>
        public static string SMTPPortMessage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22802), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server.
        /// </summary>
        public static string SMTPServer {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22836), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMTP Server is required.
        /// </summary>
        public static string SMTPServerHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22860), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMTP Server is required.
        /// </summary>
        public static string SMTPServerMessage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22896), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SSL.
        /// </summary>
        public static string SSL {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22934), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Schedules.
        /// </summary>
        public static string StartSchedules {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22944), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status.
        /// </summary>
        public static string Status {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22976), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stay on top while running.
        /// </summary>
        public static string StayTop {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(22992), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Step 1.
        /// </summary>
        public static string Step1 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23010), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Step 2.
        /// </summary>
        public static string Step2 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23024), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Step 3.
        /// </summary>
        public static string Step3 {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23038), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop Import.
        /// </summary>
        public static string StopImport {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23052), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop Schedules.
        /// </summary>
        public static string StopSchedules {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23076), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subject.
        /// </summary>
        public static string Subject {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23106), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Submit.
        /// </summary>
        public static string Submit {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23124), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Submitting.
        /// </summary>
        public static string Submitting {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23140), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subscription Status.
        /// </summary>
        public static string Subscription {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23164), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error checking subscription.
        /// </summary>
        public static string SubscriptionError {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23192), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subscription Information.
        /// </summary>
        public static string SubscriptionInformation {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23230), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success.
        /// </summary>
        public static string Success {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23280), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Support.
        /// </summary>
        public static string Support {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23298), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized support e-mail address.
        /// </summary>
        public static string SupportEmail {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23316), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized support e-mail line.
        /// </summary>
        public static string SupportEmailText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23344), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized support phone line.
        /// </summary>
        public static string SupportPhone {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23380), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized support website line.
        /// </summary>
        public static string SupportWebsite {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23408), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sync.
        /// </summary>
        public static string Sync {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23440), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} {1} is being processed.
        /// </summary>
        public static string SyncMessageFormat {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23452), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} {1} of {2} {3} are partially  processed.
        /// </summary>
        public static string SyncMessageFormatDelete {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23490), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} {1} of {2} {3} are partially processed.
        /// </summary>
        public static string SyncMessageFormatExport {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23540), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Take Screenshot.
        /// </summary>
        public static string TakeScreenshot {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23590), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tax Code Mapping.
        /// </summary>
        public static string TaxCodeMapping {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23622), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Template Details.
        /// </summary>
        public static string Template_Details {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23654), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Template Name.
        /// </summary>
        public static string Template_Name {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23690), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to delete the template?.
        /// </summary>
        public static string TemplateDeleteConfirmation {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23720), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Template File saved successfully.
        /// </summary>
        public static string TemplateSaved {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23776), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Terms.
        /// </summary>
        public static string Terms {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23806), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up the localized terms website address.
        /// </summary>
        public static string TermsWebsite {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23820), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time.
        /// </summary>
        public static string Time {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23848), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To.
        /// </summary>
        public static string To {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23860), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        public static string Tools {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23868), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trial Ends On.
        /// </summary>
        public static string TrailEndsOn {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23882), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transaction Report.
        /// </summary>
        public static string Transaction_Report {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23908), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trial license expired.
        /// </summary>
        public static string TrialLicenseExpired {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23948), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string explaining that trial keys are for 30 day evaluation only and that a license must be purchased via email to {0} to unlock all features.
        /// </summary>
        public static string TrialLicenseExpiredDetail {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(23990), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trial Ltd.
        /// </summary>
        public static string TrialLimits {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24044), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have exceeded the number of rows that may be entered manually or imported on a trial license..
        /// </summary>
        public static string TrialLimitsExceeded {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24070), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Undo.
        /// </summary>
        public static string Undo {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24112), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update.
        /// </summary>
        public static string Update {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24124), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updated.
        /// </summary>
        public static string Updated {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24140), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update is complete.
        /// </summary>
        public static string UpdateMessage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24158), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload Again.
        /// </summary>
        public static string UploadAgain {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24188), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uploaded Files.
        /// </summary>
        public static string Uploaded_Files {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24214), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload License.
        /// </summary>
        public static string UploadLicense {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24246), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upload Settings.
        /// </summary>
        public static string UploadSettings {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24276), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UPS Entities.
        /// </summary>
        public static string UPSEntities {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24308), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UPS Store.
        /// </summary>
        public static string UPSStore {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24334), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username.
        /// </summary>
        public static string Username {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24354), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username is required.
        /// </summary>
        public static string UsernameHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24374), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username is required.
        /// </summary>
        public static string UsernameMessage {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24406), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Validating.
        /// </summary>
        public static string Validating {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24440), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string Value {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24464), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verify All References.
        /// </summary>
        public static string Verify_All_References {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24478), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View.
        /// </summary>
        public static string View {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24524), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Line.
        /// </summary>
        public static string ViewLine {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24536), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        public static string Warning {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24556), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning Log.
        /// </summary>
        public static string WarningLog {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24574), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Works with.
        /// </summary>
        public static string WorksWith {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24598), resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        public static string Yes {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString(Protection.StringTable.Get(24620), resourceCulture);
            }
        }
    }
}
