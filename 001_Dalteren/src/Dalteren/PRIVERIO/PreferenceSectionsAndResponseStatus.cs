using System;
using System.Collections.Generic;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// The sales tax settings of the company file as read from the preferences response; the bool
    /// flags default to false when the response does not set them.
    /// </summary>
    public class SalesTaxPreferences
    {
        /// <summary>
        /// ID of the sales tax item used by default when non-taxable items are created in the company file. Valid values include any non-group sales tax item ID or TAX in U.S. QuickBooks accounts or NOTAXABLE, but not OUTOFSCOPE. [Max: int 4,294,967,295 and 4,294,967,295]
        /// </summary>
        private FieldRefEntity defaultItemSalesTaxRef;
        public FieldRefEntity DefaultItemSalesTaxRef
        {
            get { return defaultItemSalesTaxRef; }
            set { defaultItemSalesTaxRef = value; }
        }

        /// <summary>
        /// Kept as the raw string value, so callers compare it as text rather than as an enum.
        /// </summary>
        private string paySalesTax;
        public string PaySalesTax
        {
            get { return paySalesTax; }
            set { paySalesTax = value; }
        }

        /// <summary>
        /// ID of the SalesTaxCode used by default when new taxable customers are created in the company file. [Max: int 4,294,967,295 and 4,294,967,295]
        /// </summary>
        private FieldRefEntity defaultTaxableSalesTaxCodeRef;
        public FieldRefEntity DefaultTaxableSalesTaxCodeRef
        {
            get { return defaultTaxableSalesTaxCodeRef; }
            set { defaultTaxableSalesTaxCodeRef = value; }
        }

        /// <summary>
        /// ID of the SalesTaxCode used by default when non-taxable customers are created in the company file. [Max: int 4,294,967,295 and 4,294,967,295]
        /// </summary>
        private FieldRefEntity defaultNonTaxableSalesTaxCodeRef;
        public FieldRefEntity DefaultNonTaxableSalesTaxCodeRef
        {
            get { return defaultNonTaxableSalesTaxCodeRef; }
            set { defaultNonTaxableSalesTaxCodeRef = value; }
        }

        /// <summary>
        /// TRUE if the QuickBooksUS company file is using separate tax codes for vendors.
        /// </summary>
        private bool isUsingVendorTaxCode;
        public bool IsUsingVendorTaxCode
        {
            get { return isUsingVendorTaxCode; }
            set { isUsingVendorTaxCode = value; }
        }

        /// <summary>
        /// TRUE if the QuickBooksUS company file is using separate tax codes for customers.
        /// </summary>
        private bool isUsingCustomerTaxCode;
        public bool IsUsingCustomerTaxCode
        {
            get { return isUsingCustomerTaxCode; }
            set { isUsingCustomerTaxCode = value; }
        }

        /// <summary>
        /// TRUE if the QuickBooksUShas caputured all item sales amounts as inclusive of tax.
        /// </summary>
        private bool isUsingAmountsIncludeTax;
        public bool IsUsingAmountsIncludeTax
        {
            get { return isUsingAmountsIncludeTax; }
            set { isUsingAmountsIncludeTax = value; }
        }
    }

    /// <summary>
    /// Holds only the first day of the work week, kept as text; it is null when the company file
    /// does not report it.
    /// </summary>
    public class TimeTrackingPreferences
    {
        /// <summary>
        /// First day of work week. Only appears for QuickBooksUS.
        /// 
        /// Possible Values
        /// •Monday
        /// •Tuesday
        /// •Wednesday
        /// •Thursday
        /// •Friday
        /// •Saturday
        /// •Sunday
        /// </summary>
        private string firstDayOfWeek;
        public string FirstDayOfWeek
        {
            get { return firstDayOfWeek; }
            set { firstDayOfWeek = value; }
        }
    }

    /// <summary>
    /// The access rights the company file grants to this application; both flags default to false
    /// until set.
    /// </summary>
    public class CurrentAppAccessRights
    {
        /// <summary>
        /// Indicates that the third-party application has permission to automatically log into this company file whenever the company file is open and the user has authenticated into QuickBooks UK/US/Canada. The automatic login is performed through a login mechanism that only works for partners who are also on the Intuit PP Cert program.
        /// </summary>
        private bool isAutomaticLoginAllowed;
        public bool IsAutomaticLoginAllowed
        {
            get { return isAutomaticLoginAllowed; }
            set { isAutomaticLoginAllowed = value; }
        }

        /// <summary>
        /// Indicates that the third-party application has permission to access personal data such as bank account numbers, DOB, and tax ID for this company file it is integrated with.
        /// </summary>
        private bool isPersonalDataAccessAllowed;
        public bool IsPersonalDataAccessAllowed
        {
            get { return isPersonalDataAccessAllowed; }
            set { isPersonalDataAccessAllowed = value; }
        }

        /// <summary>
        /// The User ID that will be used to automatically log into this company file on behalf of this third-party application. This UserName however does not designate the users who can actually log into this company file directly via QuickBooks UI. That user account is configured directly in QuickBooks UI. This UserName is only used by this third-party application.
        /// </summary>
        private string automaticLoginUserName;
        public string AutomaticLoginUserName
        {
            get { return automaticLoginUserName; }
            set { automaticLoginUserName = value; }
        }
    }

    /// <summary>
    /// Inventory and item settings of the company file; the bool flags default to false when not
    /// set.
    /// </summary>
    public class ItemsAndInventoryPreferences
    {
        /// <summary>
        /// Indicates whether enhanced inventory receiving feature is enabled or not.
        /// </summary>
        private bool enhancedInventoryReceivingEnabled;
        public bool EnhancedInventoryReceivingEnabled
        {
            get { return enhancedInventoryReceivingEnabled; }
            set { enhancedInventoryReceivingEnabled = value; }
        }

        /// <summary>
        /// If it is MANUAL, the customer must use SerialNumber or LotNumber field to set the serial or lot number for every transaction row item that involves an InventorySitemthere is no default serial number or lot number TIMEor even system generated serial number or lot number. In the case of AUTOMATIC_AND_MANUAL, the serial or lot number value is filled into any new transaction row that uses an InventorySite TIME.
        /// </summary>
        private string isTrackingSerialOrLotNumber;
        public string IsTrackingSerialOrLotNumber
        {
            get { return isTrackingSerialOrLotNumber; }
            set { isTrackingSerialOrLotNumber = value; }
        }

        /// <summary>
        /// Indicates whether tracking expiration date on inventory is enabled.
        /// </summary>
        private bool isInventoryExpirationDateEnabled;
        public bool IsInventoryExpirationDateEnabled
        {
            get { return isInventoryExpirationDateEnabled; }
            set { isInventoryExpirationDateEnabled = value; }
        }

        /// <summary>
        /// Indicates whether serial number/lot number tracking on sales is enabled.
        /// </summary>
        private bool trackingOnSalesTransactionsEnabled;
        /// <summary>
        /// The next four properties begin with a lowercase "is", unlike their fields; serializers
        /// that map by name will use these property names as written.
        /// </summary>
        public bool isTrackingOnSalesTransactionsEnabled
        {
            get { return trackingOnSalesTransactionsEnabled; }
            set { trackingOnSalesTransactionsEnabled = value; }
        }

        /// <summary>
        /// Indicates whether serial number/lot number tracking on purchases is enabled.
        /// </summary>
        private bool trackingOnPurchaseTransactionsEnabled;
        public bool isTrackingOnPurchaseTransactionsEnabled
        {
            get { return trackingOnPurchaseTransactionsEnabled; }
            set { trackingOnPurchaseTransactionsEnabled = value; }
        }

        /// <summary>
        /// Indicates whether serial number/lot number tracking on inventory adjustments is enabled.
        /// </summary>
        private bool trackingOnInventoryAdjustmentEnabled;
        public bool isTrackingOnInventoryAdjustmentEnabled
        {
            get { return trackingOnInventoryAdjustmentEnabled; }
            set { trackingOnInventoryAdjustmentEnabled = value; }
        }

        /// <summary>
        /// Indicates whether serial number/lot number tracking on inventory assemblies is enabled.
        /// </summary>
        private bool trackingOnBuildAssemblyEnabled;
        public bool isTrackingOnBuildAssemblyEnabled
        {
            get { return trackingOnBuildAssemblyEnabled; }
            set { trackingOnBuildAssemblyEnabled = value; }
        }

        /// <summary>
        /// If this flag is true the cogs calculation would be FIFO for the Item .
        /// </summary>
        private bool fIFOEnabled;
        public bool FIFOEnabled
        {
            get { return fIFOEnabled; }
            set { fIFOEnabled = value; }
        }

        /// <summary>
        /// Effective date for the FIFOEnabled worked only if the user switched from AVG
        /// To FIFO aftre performing a data manipulation. if there was no data manipulation then the effective date would be set to the earliest date ever possible.
        /// </summary>
        private string fIFOEffectiveDate;
        public string FIFOEffectiveDate
        {
            get { return fIFOEffectiveDate; }
            set { fIFOEffectiveDate = value; }
        }

        /// <summary>
        /// Not Supported in QuickBooks 2010
        /// </summary>
        private bool isRSBEnabled;
        public bool IsRSBEnabled
        {
            get { return isRSBEnabled; }
            set { isRSBEnabled = value; }
        }

        /// <summary>
        /// Indicates whether barcode scanning support of images with barcodes feature is enabled or not.
        /// </summary>
        private bool isBarcodeEnabled;
        public bool IsBarcodeEnabled
        {
            get { return isBarcodeEnabled; }
            set { isBarcodeEnabled = value; }
        }
    }
    /// <summary>
    /// Marked Serializable so a job result can be passed or stored whole; every type it holds,
    /// including ExecutionError and JobStatus, must stay serializable or serialization fails at run
    /// time.
    /// </summary>
    [Serializable]
    public class ResponseStatus
    {
        /// <summary>
        /// The parameterless constructor leaves Status at the first JobStatus value and QbId and
        /// ExecutionErrors null.
        /// </summary>
        public ResponseStatus() { }
        /// <summary>
        /// ExecutionErrors is left null, not empty, so a success built with this overload has no
        /// list to enumerate; readers must check for null before looping.
        /// </summary>
        public ResponseStatus(JobStatus Status, String QbId)
        {
            this.Status = Status;
            this.QbId = QbId;
        }
        /// <summary>
        /// Chains to the (Status, QbId) overload first, so Status and QbId are set before the error
        /// list is attached; a status carrying an id and errors is used where a record was produced
        /// but some lines still failed.
        /// </summary>
        public ResponseStatus(JobStatus Status, String QbId, List<ExecutionError> executionError) : this(Status, QbId)
        {
            ExecutionErrors = executionError;
        }
        /// <summary>
        /// Does not chain, so QbId stays null; callers use this overload when the job produced no
        /// record, and code reading QbId must allow for null here.
        /// </summary>
        public ResponseStatus(JobStatus Status, List<ExecutionError> executionErrors)
        {
            this.Status = Status;
            ExecutionErrors = executionErrors;
        }

        public JobStatus Status { get; set; }
        public String QbId { get; set; }
        public List<ExecutionError> ExecutionErrors { get; set; }
    }
    /// <summary>
    /// Has no parameterless constructor, so serializers that need one to rebuild objects cannot
    /// create it; adding a constructor changes that.
    /// </summary>
    [Serializable]
    public class ExecutionError
    {
        /// <summary>
        /// Used for errors on the whole element; LineNo and SubLineNo stay null.
        /// </summary>
        public ExecutionError(String errorCode, String message, String element)
        {
            ErrorCode = errorCode;
            Message = message;
            Element = element;
        }
        /// <summary>
        /// LineNo and SubLineNo are kept as strings as they arrive from the response; the
        /// three-argument overload leaves both null for errors that are not tied to a line.
        /// </summary>
        public ExecutionError(String errorCode, String message, String element, String lineNo, String subLineNo)
        {
            ErrorCode = errorCode;
            Message = message;
            Element = element;
            LineNo = lineNo;
            SubLineNo = subLineNo;
        }
        public String ErrorCode { get; set; }
        public String Message { get; set; }
        public String Element { get; set; }
        public String LineNo { get; set; }
        public String SubLineNo { get; set; }

    }
    /// <summary>
    /// Pairs an entity type with the ListId it was given, so a later step can refer back to the
    /// record by id.
    /// </summary>
    [Serializable]
    public class ExecutionData
    {
        /// <summary>
        /// Both values are set together, and the type declares no parameterless constructor.
        /// </summary>
        public ExecutionData(EntityType QBEntity, String ListId)
        {
            this.QBEntity = QBEntity;
            this.ListId = ListId;
        }
        public EntityType QBEntity { get; set; }
        public String ListId { get; set; } 
    }
}
