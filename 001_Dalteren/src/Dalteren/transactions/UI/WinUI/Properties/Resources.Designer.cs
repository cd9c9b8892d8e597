namespace Dalteren.transactions.UI.WinUI.Properties
{
    using System;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    public partial class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Dalteren.transactions.UI.WinUI.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return resourceCulture;
            }
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Abort Request.
        /// </summary>
        public static string AbortRequest
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AbortRequest", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to About.
        /// </summary>
        public static string About
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Access is denied, before you run Data Sync perform a security check by opening Internet Explorer, file-&gt;Import.
        /// </summary>
        public static string AccessIsDenied
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AccessIsDenied", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Action.
        /// </summary>
        public static string Action
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Action", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &lt;
        ///Action should be performed on any one of the values below&gt;.
        /// </summary>
        public static string Action1
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Action1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Activities.
        /// </summary>
        public static string Activities
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Activities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        public static string Add
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _Add Transaction Filter.
        /// </summary>
        public static string Add_Filter
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Add_Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional Fields of Bill to be Mapped.
        /// </summary>
        public static string AdditionalFieldsNotMapped
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AdditionalFieldsNotMapped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Additional Fields of Bill to be Mapped.
        ///Default value will be replaced if you don&apos;t map any value.
        /// </summary>
        public static string AdditionalFieldsRequired
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AdditionalFieldsRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alert.
        /// </summary>
        public static string Alert
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Alert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Audit.
        /// </summary>
        public static string Audit
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Audit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add Audit.
        /// </summary>
        public static string AuditHeader
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AuditHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you have any comments (such as a bugs or a defect report) to add ?.
        /// </summary>
        public static string AuditMessage
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AuditMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authorization for Conectivity to Intuit&apos;s QuickBooks Desktop.
        /// </summary>
        public static string AuthorizeQBConnectMsg
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AuthorizeQBConnectMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto-generate headers.
        /// </summary>
        public static string AutoGenerateHeaders
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AutoGenerateHeaders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automation.
        /// </summary>
        public static string Automation
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Automation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automation Name.
        /// </summary>
        public static string AutomationName
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AutomationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Automation.
        /// </summary>
        public static string AutomationNameHeader
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AutomationNameHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter Automation Name to configure.
        /// </summary>
        public static string AutomationNameMessage
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AutomationNameMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Operations Not Allowed in This Version.
        /// </summary>
        public static string AutomationNotAllowed
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AutomationNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available in steps of 50.
        /// </summary>
        public static string AvailInSteps
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("AvailInSteps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup.
        /// </summary>
        public static string Backup
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Backup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backing-up &gt; Step1: Collecting Data....
        /// </summary>
        public static string BackupStep1Title
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BackupStep1Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backing-up &gt; Step2: Compressing Data....
        /// </summary>
        public static string BackupStep2Title
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BackupStep2Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backing-up &gt; Step3: Uploading Data....
        /// </summary>
        public static string BackupStep3Title
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BackupStep3Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BalloonTip Text.
        /// </summary>
        public static string BalloonTipText
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BalloonTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blog.
        /// </summary>
        public static string Blog
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Blog", resourceCulture);
            }
        }
        
        public static string BlogWebsite
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BlogWebsite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _Browse.
        /// </summary>
        public static string Browse
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Browse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse for QuickBooks File (.qbw).
        /// </summary>
        public static string BrowseCompanyFile
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BrowseCompanyFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _Browse File.
        /// </summary>
        public static string BrowseFile
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BrowseFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buy Now.
        /// </summary>
        public static string BuyNow
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BuyNow", resourceCulture);
            }
        }
        
        public static string BuyURL
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("BuyURL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string Cancel
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancelled.
        /// </summary>
        public static string Cancelled
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Cancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to Cancel Migration.
        /// </summary>
        public static string CancelMigration
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CancelMigration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Another instance of 2Qbsaas desktop is running and cannot not be run multiple times simultaneously.
        ///Stop all instances and restart the Automation.
        /// </summary>
        public static string CannotRunNow
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CannotRunNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check for Update.
        /// </summary>
        public static string CheckForUpdate
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CheckForUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _Checking For Update.
        /// </summary>
        public static string CheckingForUpdate
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CheckingForUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to download and install any updates to 2Qbsaas ?.
        /// </summary>
        public static string CheckUpdateMessage
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CheckUpdateMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose Days.
        /// </summary>
        public static string ChooseDaysHeader
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ChooseDaysHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Days to run the program.
        /// </summary>
        public static string ChooseDaysMessage
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ChooseDaysMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule.
        /// </summary>
        public static string ChooseScheduleTimeHeader
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ChooseScheduleTimeHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter Schedule time in HH:MM:SS format ex: 09:40:55 uses 24 hr clock.
        /// </summary>
        public static string ChooseScheduleTimeMessage
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ChooseScheduleTimeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Filters.
        /// </summary>
        public static string Clear_Filters
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Clear_Filters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _Clear All.
        /// </summary>
        public static string ClearAll
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ClearAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string Close
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _Data Collected.
        /// </summary>
        public static string CollectedData
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CollectedData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collecting Data.
        /// </summary>
        public static string CollectingData
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CollectingData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collecting Report Data for &lt;%s&gt; from QuickBooks Desktop.
        ///This may take a while depending on the data residing in your QuickBooks Desktop ...
        ///
        ///User Instruction:
        ///During the first time of this report generation, a security dialog from QuickBooks Desktop would popup with the following message &quot;Intuit QuickBooks would like to access company data. Please wait until the QuickBooks login window opens before choosing whether you want to grant access or not.&quot;
        ///Select the option &quot;Yes, always; allow access even if QuickBooks is not running&quot;, enter the passcode, you can also increase the wait time up to 3 minutes for process to continue.
        ///This should not happen again [rest of string was truncated]&quot;;.
        /// </summary>
        public static string CollectReportInstruction
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CollectReportInstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Path of the QuickBooks File (.QBW).
        /// </summary>
        public static string CompanyFilePath
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CompanyFilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _Data Compressed.
        /// </summary>
        public static string CompressedData
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CompressedData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compressing Data.
        /// </summary>
        public static string CompressingData
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CompressingData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Computer ID.
        /// </summary>
        public static string ComputerID
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ComputerID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _Connect to Quickbooks.
        /// </summary>
        public static string ConnectToQuickBooks
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConnectToQuickBooks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to connect to QuickBooks Desktop.
        ///
        ///Click do &quot;Yes&quot; to initiate a permission request. QuickBooks Desktop would popup seeking authorization for to allow the transfer of data between the online services and QuickBooks Desktop. &quot;GrantWhen you see this dialog click on &quot;Allow&quot;, &quot;Continue&quot; and &apos;Done&apos; when you see the permission success message..
        ///
        ///Note To learn how to connect to a specific company file, see [knowledge base link].
        /// </summary>
        public static string ConnectToQuickBooksMessage
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConnectToQuickBooksMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact.
        /// </summary>
        public static string Contact
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Contact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continue.
        /// </summary>
        public static string Continue
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Continue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continue Anyway.
        /// </summary>
        public static string ContinueAnyway
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ContinueAnyway", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continue Processing Other Reports and Transactions.
        /// </summary>
        public static string ContinueProcessing
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ContinueProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conversion Failed.
        /// </summary>
        public static string ConversionFailedHeader
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConversionFailedHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Converting the Reports to HTML has failed. \n HTML files generated has issues, please review them.
        /// </summary>
        public static string ConversionFailedMessage
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConversionFailedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conversion Successful.
        /// </summary>
        public static string ConversionSuccessfulHeader
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConversionSuccessfulHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Converting the Reports to HTML has been Successful.
        /// </summary>
        public static string ConversionSuccessfulMessage
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConversionSuccessfulMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Converting to HTML.
        /// </summary>
        public static string Converting
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Converting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Convert to Excel.
        /// </summary>
        public static string ConvertToExcel
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("ConvertToExcel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create.
        /// </summary>
        public static string Create
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Create", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Credit Card.
        /// </summary>
        public static string CreditCardHeader
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CreditCardHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter new credit card token.
        /// </summary>
        public static string CreditCardMessage
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CreditCardMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter Cron Expression.
        /// </summary>
        public static string CronExpressionHeader
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CronExpressionHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can define when and how often to execute the job using a Cron Expression. Quartz&apos;s cron maker will help you create one.
        ///
        ///Example 1 - an expression to create a trigger that simply fires every 5 minutes
        ///&quot;0 0/5 * * * ?&quot;
        ///
        ///Example 2 - an expression that creates a trigger that fires days 10 at 10:00:00 on every Thursday every month
        ///&quot;0 0 10-18 10 * THU&quot;.
        /// </summary>
        public static string CronExpressionMessage
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CronExpressionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CSV File.
        /// </summary>
        public static string CSV
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CSV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Currency Format dd.mm.yyyy.
        /// </summary>
        public static string Currency_Format
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Currency_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Function.
        /// </summary>
        public static string CustomFunction
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CustomFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string CustomFunctionValue1
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CustomFunctionValue1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format.
        /// </summary>
        public static string CustomFunctionValue2
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("CustomFunctionValue2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data.
        /// </summary>
        public static string Data
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Database.
        /// </summary>
        public static string Database
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Database", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date.
        /// </summary>
        public static string Date
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date Format.
        /// </summary>
        public static string Date_Format
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("Date_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Date Foramt.
        /// </summary>
        public static string DateFormatAlertHeader
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DateFormatAlertHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date format should be in yyyy-mm-dd only.
        /// </summary>
        public static string DateFormatAlertMessage
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DateFormatAlertMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transaction Date Type.
        /// </summary>
        public static string DateType
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DateType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A _-.
        /// </summary>
        public static string DecreaseFont
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DecreaseFont", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Discount Item Not Available in QuickBooks.
        /// </summary>
        public static string DefaultDiscountItemMissing
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DefaultDiscountItemMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Handling Charge Item Not Available in QuickBooks.
        /// </summary>
        public static string DefaultHandlingChargeItemMissing
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DefaultHandlingChargeItemMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Shipping Item Not Available in QuickBooks.
        /// </summary>
        public static string DefaultShippingItemMissing
        {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return ResourceManager.GetString("DefaultShippingItemMissing", resourceCulture);
            }
        }
        
        // Resources that callers of both parts name but that no piece of either part holds.
        /// <summary>
        ///   Looks up a localized string similar to The mapping is not loaded..
        /// </summary>
        public static string Error_MappingConfig_NotLoaded {
            get {
                return ResourceManager.GetString("Error_MappingConfig_NotLoaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recently Used.
        /// </summary>
        public static string RecentlyUsed {
            get {
                return ResourceManager.GetString("RecentlyUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The operation was cancelled while in progress.
        /// </summary>
        public static string CancelOperationInProgress {
            get {
                return ResourceManager.GetString("CancelOperationInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Account.
        /// </summary>
        public static string Account {
            get {
                return ResourceManager.GetString("Account", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Active Status.
        /// </summary>
        public static string ActiveStatus {
            get {
                return ResourceManager.GetString("ActiveStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Amount.
        /// </summary>
        public static string Amount {
            get {
                return ResourceManager.GetString("Amount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bank.
        /// </summary>
        public static string AssetsLiabilitiesAccountList {
            get {
                return ResourceManager.GetString("AssetsLiabilitiesAccountList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancelling, please wait....
        /// </summary>
        public static string CancelInProgress {
            get {
                return ResourceManager.GetString("CancelInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Class.
        /// </summary>
        public static string Class {
            get {
                return ResourceManager.GetString("Class", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create New Template.
        /// </summary>
        public static string CreateNewTemplate {
            get {
                return ResourceManager.GetString("CreateNewTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Field.
        /// </summary>
        public static string CustomField {
            get {
                return ResourceManager.GetString("CustomField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customer.
        /// </summary>
        public static string Customer {
            get {
                return ResourceManager.GetString("Customer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure the email settings to send the export.
        /// </summary>
        public static string EmailCconfigureMessage {
            get {
                return ResourceManager.GetString("EmailCconfigureMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Employee.
        /// </summary>
        public static string Employee {
            get {
                return ResourceManager.GetString("Employee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Income.
        /// </summary>
        public static string IncomeExpenesAccountList {
            get {
                return ResourceManager.GetString("IncomeExpenesAccountList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancelled.
        /// </summary>
        public static string MigrationCancelled {
            get {
                return ResourceManager.GetString("MigrationCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exporting....
        /// </summary>
        public static string MigrationExportProcessing {
            get {
                return ResourceManager.GetString("MigrationExportProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} rows exported.
        /// </summary>
        public static string MigrationExportRowCount {
            get {
                return ResourceManager.GetString("MigrationExportRowCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Transactions.
        /// </summary>
        public static string MigrationStep1AllTransactions {
            get {
                return ResourceManager.GetString("MigrationStep1AllTransactions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opening Balance.
        /// </summary>
        public static string MigrationStep1OpenBalance {
            get {
                return ResourceManager.GetString("MigrationStep1OpenBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Transactions.
        /// </summary>
        public static string MigrationStep1OpenTransactions {
            get {
                return ResourceManager.GetString("MigrationStep1OpenTransactions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trial Balance with All Transactions.
        /// </summary>
        public static string MigrationStep1TrialBalanceWithAllTransactions {
            get {
                return ResourceManager.GetString("MigrationStep1TrialBalanceWithAllTransactions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trial Balance with Open Transactions.
        /// </summary>
        public static string MigrationStep1TrialBalanceWithOpenTransactions {
            get {
                return ResourceManager.GetString("MigrationStep1TrialBalanceWithOpenTransactions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  - Select the entities to migrate.
        /// </summary>
        public static string MigrationStep2SelectEntitiesCaption {
            get {
                return ResourceManager.GetString("MigrationStep2SelectEntitiesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pending Status.
        /// </summary>
        public static string PendingStatus {
            get {
                return ResourceManager.GetString("PendingStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please Select.
        /// </summary>
        public static string PleaseSelect {
            get {
                return ResourceManager.GetString("PleaseSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ref No.
        /// </summary>
        public static string RefNo {
            get {
                return ResourceManager.GetString("RefNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reference No: {0}.
        /// </summary>
        public static string ReferenceNo {
            get {
                return ResourceManager.GetString("ReferenceNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ReviewAfterMonths.
        /// </summary>
        public static string ReviewAfterMonths {
            get {
                return ResourceManager.GetString("ReviewAfterMonths", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vendor.
        /// </summary>
        public static string Vendor {
            get {
                return ResourceManager.GetString("Vendor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0.
        /// </summary>
        public static string Zero {
            get {
                return ResourceManager.GetString("Zero", resourceCulture);
            }
        }
    }
}
