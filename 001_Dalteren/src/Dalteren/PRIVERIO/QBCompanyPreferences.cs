/*
 * Models a company's preference settings as a tree of plain data classes that XmlSerializer maps
 * to and from XML whose root element is PreferencesRet. QBCompanyPreferences is the root and holds
 * one object per preference group. Each group class holds only booleans, strings and nested
 * references to FieldRefEntity or PriceLevels, and has no logic of its own. On reading, the
 * serializer creates each object through its parameterless constructor and then fills every public
 * read/write property from the child element of the same name. Nothing here validates or converts
 * values beyond the serializer's own handling of bool and string.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// The PreferencesRet name is used only when this class is the document root. Nested group
    /// objects take their element names from the property names below, such as
    /// AccountingPreferences or SalesTaxPreferences.
    /// </summary>
    [XmlRootAttribute("PreferencesRet")]
    public class QBCompanyPreferences
    {
        /// <summary>
        /// Each group field stays null when its element is missing from the input. For example, XML
        /// that holds only an AccountingPreferences child leaves the other group properties null,
        /// so callers must null-check a group before reading its settings.
        /// </summary>
        private AccountingPreferences accountingPreferences;
        private FinanceChargePreferences financeChargePreferences;
        private JobsAndEstimatesPreferences jobsAndEstimatesPreferences;
        private MultiCurrencyPreferences multiCurrencyPreferences;
        private MultiLocationInventoryPreferences multiLocationInventoryPreferences;
        private PurchasesAndVendorsPreferences purchasesAndVendorsPreferences;
        private ReportsPreferences reportsPreferences;
        private SalesAndCustomersPreferences salesAndCustomersPreferences;
        private SalesTaxPreferences salesTaxPreferences;
        private TimeTrackingPreferences timeTrackingPreferences;
        private CurrentAppAccessRights currentAppAccessRights;
        private ItemsAndInventoryPreferences itemsAndInventoryPreferences;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the instance. The body
        /// is empty, so every field starts at its default. The attribute only stops the JIT from
        /// inlining this constructor.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public QBCompanyPreferences()
        {
        }
        /// <summary>
        /// Every property here is a plain pass-through to its field. The serializer uses the
        /// property name as the element name, so renaming a property changes the XML this class
        /// reads and writes.
        /// </summary>
        public AccountingPreferences AccountingPreferences
        {
            get { return accountingPreferences; }
            set { accountingPreferences = value; }
        }
        public FinanceChargePreferences FinanceChargePreferences
        {
            get { return financeChargePreferences; }
            set { financeChargePreferences = value; }
        }
        public JobsAndEstimatesPreferences JobsAndEstimatesPreferences
        {
            get { return jobsAndEstimatesPreferences; }
            set { jobsAndEstimatesPreferences = value; }
        }
        public MultiCurrencyPreferences MultiCurrencyPreferences
        {
            get { return multiCurrencyPreferences; }
            set { multiCurrencyPreferences = value; }
        }
        public MultiLocationInventoryPreferences MultiLocationInventoryPreferences
        {
            get { return multiLocationInventoryPreferences; }
            set { multiLocationInventoryPreferences = value; }
        }
        public PurchasesAndVendorsPreferences PurchasesAndVendorsPreferences
        {
            get { return purchasesAndVendorsPreferences; }
            set { purchasesAndVendorsPreferences = value; }
        }
        public ReportsPreferences ReportsPreferences
        {
            get { return reportsPreferences; }
            set { reportsPreferences = value; }
        }
        public SalesAndCustomersPreferences SalesAndCustomersPreferences
        {
            get { return salesAndCustomersPreferences; }
            set { salesAndCustomersPreferences = value; }
        }
        public SalesTaxPreferences SalesTaxPreferences
        {
            get { return salesTaxPreferences; }
            set { salesTaxPreferences = value; }
        }
        public TimeTrackingPreferences TimeTrackingPreferences
        {
            get { return timeTrackingPreferences; }
            set { timeTrackingPreferences = value; }
        }
        public CurrentAppAccessRights CurrentAppAccessRights
        {
            get { return currentAppAccessRights; }
            set { currentAppAccessRights = value; }
        }
        public ItemsAndInventoryPreferences ItemsAndInventoryPreferences
        {
            get { return itemsAndInventoryPreferences; }
            set { itemsAndInventoryPreferences = value; }
        }
    }
    /// <summary>
    /// The booleans come from xs:boolean text, where "true" or "1" gives true and "false" or "0"
    /// gives false. A missing element leaves the flag false, so an absent flag cannot be told apart
    /// from an explicit false.
    /// </summary>
    public class AccountingPreferences
    {
        private bool isUsingAccountNumbers;
        private bool isRequiringAccounts;
        private bool isUsingClassTracking;
        private bool isUsingAuditTrail;
        private bool isAssigningJournalEntryNumbers;
        /// <summary>
        /// Both strings keep the raw element text. ClosingDate is never parsed into a date, so
        /// whatever format the source sends is kept as is, and an absent element leaves null rather
        /// than an empty string.
        /// </summary>
        private string assignClassesTo;
        private string closingDate;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AccountingPreferences()
        {
        }
        public bool IsUsingAccountNumbers
        {
            get { return isUsingAccountNumbers; }
            set { isUsingAccountNumbers = value; }
        }
        public bool IsRequiringAccounts
        {
            get { return isRequiringAccounts; }
            set { isRequiringAccounts = value; }
        }
        public bool IsUsingClassTracking
        {
            get { return isUsingClassTracking; }
            set { isUsingClassTracking = value; }
        }
        public bool IsUsingAuditTrail
        {
            get { return isUsingAuditTrail; }
            set { isUsingAuditTrail = value; }
        }
        public bool IsAssigningJournalEntryNumbers
        {
            get { return isAssigningJournalEntryNumbers; }
            set { isAssigningJournalEntryNumbers = value; }
        }
        public string AssignClassesTo
        {
            get { return assignClassesTo; }
            set { assignClassesTo = value; }
        }
        public string ClosingDate
        {
            get { return closingDate; }
            set { closingDate = value; }
        }
    }
    /// <summary>
    /// The rate, minimum charge and grace period are stored as strings. A value such as "18.0"
    /// stays the text "18.0", and malformed numbers do not fail deserialization here; any
    /// arithmetic needs the caller to parse them first.
    /// </summary>
    public class FinanceChargePreferences
    {
        private string annualInterestRate;
        private string minFinanceCharge;
        private string gracePeriod;
        /// <summary>
        /// This is a nested FieldRefEntity read from the FinanceChargeAccount element. It stays
        /// null when that element is absent, independent of whether IsAssessingForOverdueCharges is
        /// true.
        /// </summary>
        private FieldRefEntity financeChargeAccount;
        private bool isAssessingForOverdueCharges;
        /// <summary>
        /// CalculateChargesFrom is free text with no enum behind it, so an unexpected value passes
        /// through unchanged instead of raising an error.
        /// </summary>
        private string calculateChargesFrom;
        private bool isMarkedToBePrinted;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FinanceChargePreferences()
        {
        }
        public string AnnualInterestRate
        {
            get { return annualInterestRate; }
            set { annualInterestRate = value; }
        }
        public string MinFinanceCharge
        {
            get { return minFinanceCharge; }
            set { minFinanceCharge = value; }
        }
        public string GracePeriod
        {
            get { return gracePeriod; }
            set { gracePeriod = value; }
        }
        public FieldRefEntity FinanceChargeAccount
        {
            get { return financeChargeAccount; }
            set { financeChargeAccount = value; }
        }
        public bool IsAssessingForOverdueCharges
        {
            get { return isAssessingForOverdueCharges; }
            set { isAssessingForOverdueCharges = value; }
        }
        public string CalculateChargesFrom
        {
            get { return calculateChargesFrom; }
            set { calculateChargesFrom = value; }
        }
        public bool IsMarkedToBePrinted
        {
            get { return isMarkedToBePrinted; }
            set { isMarkedToBePrinted = value; }
        }
    }
    /// <summary>
    /// Three independent flags, each false unless its element carries a true value. Nothing here
    /// makes progress invoicing depend on estimates being enabled.
    /// </summary>
    public class JobsAndEstimatesPreferences
    {
        private bool isUsingEstimates;
        private bool isUsingProgressInvoicing;
        private bool isPrintingItemsWithZeroAmounts;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public JobsAndEstimatesPreferences()
        {
        }
        public bool IsUsingEstimates
        {
            get { return isUsingEstimates; }
            set { isUsingEstimates = value; }
        }
        public bool IsUsingProgressInvoicing
        {
            get { return isUsingProgressInvoicing; }
            set { isUsingProgressInvoicing = value; }
        }
        public bool IsPrintingItemsWithZeroAmounts
        {
            get { return isPrintingItemsWithZeroAmounts; }
            set { isPrintingItemsWithZeroAmounts = value; }
        }
    }
    /// <summary>
    /// The class does not link its two members. A true IsMultiCurrencyOn with no HomeCurrencyRef
    /// element still yields a null reference, so code that reads the home currency must check it.
    /// </summary>
    public class MultiCurrencyPreferences
    {
        private bool isMultiCurrencyOn;
        private FieldRefEntity homeCurrencyRef;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MultiCurrencyPreferences()
        {
        }
        public bool IsMultiCurrencyOn
        {
            get { return isMultiCurrencyOn; }
            set { isMultiCurrencyOn = value; }
        }
        public FieldRefEntity HomeCurrencyRef
        {
            get { return homeCurrencyRef; }
            set { homeCurrencyRef = value; }
        }
    }
    /// <summary>
    /// Available and Enabled are read from separate elements and set independently. Nothing here
    /// forces Enabled to imply Available, so a consumer that relies on that pairing has to check
    /// both.
    /// </summary>
    public class MultiLocationInventoryPreferences
    {
        private bool isMultiLocationInventoryAvailable;
        private bool isMultiLocationInventoryEnabled;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MultiLocationInventoryPreferences()
        {
        }
        public bool IsMultiLocationInventoryAvailable
        {
            get { return isMultiLocationInventoryAvailable; }
            set { isMultiLocationInventoryAvailable = value; }
        }
        public bool IsMultiLocationInventoryEnabled
        {
            get { return isMultiLocationInventoryEnabled; }
            set { isMultiLocationInventoryEnabled = value; }
        }
    }
    /// <summary>
    /// DaysBillsAreDue is kept as text rather than an integer, so a value such as "10" must be
    /// parsed by the caller before it is used as a count of days.
    /// </summary>
    public class PurchasesAndVendorsPreferences
    {
        private bool isUsingInventory;
        private bool isAutomaticallyUsingDiscounts;
        private string daysBillsAreDue;
        /// <summary>
        /// This is null when the DefaultDiscountAccountRef element is absent, even if
        /// IsAutomaticallyUsingDiscounts is true.
        /// </summary>
        private FieldRefEntity defaultDiscountAccountRef;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PurchasesAndVendorsPreferences()
        {
        }
        public bool IsUsingInventory
        {
            get { return isUsingInventory; }
            set { isUsingInventory = value; }
        }
        public bool IsAutomaticallyUsingDiscounts
        {
            get { return isAutomaticallyUsingDiscounts; }
            set { isAutomaticallyUsingDiscounts = value; }
        }
        public string DaysBillsAreDue
        {
            get { return daysBillsAreDue; }
            set { daysBillsAreDue = value; }
        }
        public FieldRefEntity DefaultDiscountAccountRef
        {
            get { return defaultDiscountAccountRef; }
            set { defaultDiscountAccountRef = value; }
        }
    }
    /// <summary>
    /// Both report bases are plain strings with no allowed-value check. Any value, including an
    /// empty element that reads as an empty string, is stored unchanged.
    /// </summary>
    public class ReportsPreferences
    {
        private string agingReportBasis;
        private string summaryReportBasis;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ReportsPreferences()
        {
        }
        public string AgingReportBasis
        {
            get { return agingReportBasis; }
            set { agingReportBasis = value; }
        }
        public string SummaryReportBasis
        {
            get { return summaryReportBasis; }
            set { summaryReportBasis = value; }
        }
    }
    /// <summary>
    /// The markup and FOB values are text, so a markup such as "25" is not turned into a number
    /// here. PriceLevels is a nested object that stays null when its element is missing.
    /// </summary>
    public class SalesAndCustomersPreferences
    {
        private FieldRefEntity defaultShipMethodRef;
        private bool isTrackingReimbursedExpensesAsIncome;
        private bool isAutoApplyingPayments;
        private string defaultFOB;
        private string defaultMarkup;
        /// <summary>
        /// Readers must null-check this before reaching IsUsingPriceLevels or
        /// IsRoundingSalesPriceUp, because the nested object exists only when the input holds a
        /// PriceLevels element.
        /// </summary>
        private PriceLevels priceLevels;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SalesAndCustomersPreferences()
        {
        }
        public FieldRefEntity DefaultShipMethodRef
        {
            get { return defaultShipMethodRef; }
            set { defaultShipMethodRef = value; }
        }
        public bool IsTrackingReimbursedExpensesAsIncome
        {
            get { return isTrackingReimbursedExpensesAsIncome; }
            set { isTrackingReimbursedExpensesAsIncome = value; }
        }
        public bool IsAutoApplyingPayments
        {
            get { return isAutoApplyingPayments; }
            set { isAutoApplyingPayments = value; }
        }
        public string DefaultFOB
        {
            get { return defaultFOB; }
            set { defaultFOB = value; }
        }
        public string DefaultMarkup
        {
            get { return defaultMarkup; }
            set { defaultMarkup = value; }
        }
        public PriceLevels PriceLevels
        {
            get { return priceLevels; }
            set { priceLevels = value; }
        }
    }
    /// <summary>
    /// Reached only through SalesAndCustomersPreferences.PriceLevels. Its element name comes from
    /// that property, which here matches the class name.
    /// </summary>
    public class PriceLevels
    {
        private bool isUsingPriceLevels;
        private bool isRoundingSalesPriceUp;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PriceLevels()
        {
        }
        public bool IsUsingPriceLevels
        {
            get { return isUsingPriceLevels; }
            set { isUsingPriceLevels = value; }
        }
        /// <summary>
        /// This flag is read independently of IsUsingPriceLevels. Both can be true, both false, or
        /// either one alone, depending only on the input elements.
        /// </summary>
        public bool IsRoundingSalesPriceUp
        {
            get { return isRoundingSalesPriceUp; }
            set { isRoundingSalesPriceUp = value; }
        }
    }
}
