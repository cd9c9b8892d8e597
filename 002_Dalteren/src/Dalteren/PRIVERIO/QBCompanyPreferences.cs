/*
 * Defines a tree of plain classes that System.Xml.Serialization's XmlSerializer fills from a
 * PreferencesRet XML element. Each property reads or writes a private field directly, with no
 * validation, conversion or side effects. The root class holds one child object per preference
 * group, and each group holds flags, text values, references or a further nested group. Nothing
 * here parses or checks the values, so callers interpret the deserialized text themselves and must
 * handle groups that came back null.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// XmlRoot makes the serializer accept or write PreferencesRet as the outer element name
    /// instead of the class name. The implicit public parameterless constructor is what lets
    /// XmlSerializer create the instance; adding a constructor with parameters would also require
    /// an explicit parameterless one.
    /// </summary>
    [XmlRoot("PreferencesRet")]
    public class QBCompanyPreferences
    {
        /// <summary>
        /// Each child element is matched to a property by its exact name, so renaming a property
        /// changes the XML element it binds to. When the element is missing from the input the
        /// property stays null, so every group reference needs a null check before use.
        /// </summary>
        public AccountingPreferences AccountingPreferences { [MethodImpl(MethodImplOptions.NoInlining)] get => _accountingPreferences; [MethodImpl(MethodImplOptions.NoInlining)] set => _accountingPreferences = value; }
        /// <summary>
        /// Every accessor in these classes is marked NoInlining, so the JIT keeps each get and set
        /// as a real call. Behaviour is otherwise that of a plain auto-property over this field.
        /// </summary>
        private AccountingPreferences _accountingPreferences;
        public FinanceChargePreferences FinanceChargePreferences { [MethodImpl(MethodImplOptions.NoInlining)] get => _financeChargePreferences; [MethodImpl(MethodImplOptions.NoInlining)] set => _financeChargePreferences = value; }
        private FinanceChargePreferences _financeChargePreferences;
        public JobsAndEstimatesPreferences JobsAndEstimatesPreferences { [MethodImpl(MethodImplOptions.NoInlining)] get => _jobsAndEstimatesPreferences; [MethodImpl(MethodImplOptions.NoInlining)] set => _jobsAndEstimatesPreferences = value; }
        private JobsAndEstimatesPreferences _jobsAndEstimatesPreferences;
        /// <summary>
        /// Stays null when the input omits this group, which a caller must tell apart from a group
        /// present with IsMultiCurrencyOn false.
        /// </summary>
        public MultiCurrencyPreferences MultiCurrencyPreferences { [MethodImpl(MethodImplOptions.NoInlining)] get => _multiCurrencyPreferences; [MethodImpl(MethodImplOptions.NoInlining)] set => _multiCurrencyPreferences = value; }
        private MultiCurrencyPreferences _multiCurrencyPreferences;
        public MultiLocationInventoryPreferences MultiLocationInventoryPreferences { [MethodImpl(MethodImplOptions.NoInlining)] get => _multiLocationInventoryPreferences; [MethodImpl(MethodImplOptions.NoInlining)] set => _multiLocationInventoryPreferences = value; }
        private MultiLocationInventoryPreferences _multiLocationInventoryPreferences;
        public PurchasesAndVendorsPreferences PurchasesAndVendorsPreferences { [MethodImpl(MethodImplOptions.NoInlining)] get => _purchasesAndVendorsPreferences; [MethodImpl(MethodImplOptions.NoInlining)] set => _purchasesAndVendorsPreferences = value; }
        private PurchasesAndVendorsPreferences _purchasesAndVendorsPreferences;
        public ReportsPreferences ReportsPreferences { [MethodImpl(MethodImplOptions.NoInlining)] get => _reportsPreferences; [MethodImpl(MethodImplOptions.NoInlining)] set => _reportsPreferences = value; }
        private ReportsPreferences _reportsPreferences;
        public SalesAndCustomersPreferences SalesAndCustomersPreferences { [MethodImpl(MethodImplOptions.NoInlining)] get => _salesAndCustomersPreferences; [MethodImpl(MethodImplOptions.NoInlining)] set => _salesAndCustomersPreferences = value; }
        private SalesAndCustomersPreferences _salesAndCustomersPreferences;
        public SalesTaxPreferences SalesTaxPreferences { [MethodImpl(MethodImplOptions.NoInlining)] get => _salesTaxPreferences; [MethodImpl(MethodImplOptions.NoInlining)] set => _salesTaxPreferences = value; }
        private SalesTaxPreferences _salesTaxPreferences;
        public TimeTrackingPreferences TimeTrackingPreferences { [MethodImpl(MethodImplOptions.NoInlining)] get => _timeTrackingPreferences; [MethodImpl(MethodImplOptions.NoInlining)] set => _timeTrackingPreferences = value; }
        private TimeTrackingPreferences _timeTrackingPreferences;
        /// <summary>
        /// Unlike the other members this one is not named as a preferences group, but it is bound
        /// the same way, by its element name under the root.
        /// </summary>
        public CurrentAppAccessRights CurrentAppAccessRights { [MethodImpl(MethodImplOptions.NoInlining)] get => _currentAppAccessRights; [MethodImpl(MethodImplOptions.NoInlining)] set => _currentAppAccessRights = value; }
        private CurrentAppAccessRights _currentAppAccessRights;
        public ItemsAndInventoryPreferences ItemsAndInventoryPreferences { [MethodImpl(MethodImplOptions.NoInlining)] get => _itemsAndInventoryPreferences; [MethodImpl(MethodImplOptions.NoInlining)] set => _itemsAndInventoryPreferences = value; }
        private ItemsAndInventoryPreferences _itemsAndInventoryPreferences;
    }

    /// <summary>
    /// Holds only flags and raw text, and it has no XmlRoot, so its element name comes from the
    /// property that contains it (AccountingPreferences under the root).
    /// </summary>
    public class AccountingPreferences
    {
        /// <summary>
        /// XmlSerializer reads bool elements as XML Schema booleans: "true" or "1" gives true,
        /// "false" or "0" gives false, and other text makes deserialization throw. A missing
        /// element leaves the field at false, so absent and false look the same.
        /// </summary>
        public bool IsUsingAccountNumbers { [MethodImpl(MethodImplOptions.NoInlining)] get => _isUsingAccountNumbers; [MethodImpl(MethodImplOptions.NoInlining)] set => _isUsingAccountNumbers = value; }
        private bool _isUsingAccountNumbers;
        public bool IsRequiringAccounts { [MethodImpl(MethodImplOptions.NoInlining)] get => _isRequiringAccounts; [MethodImpl(MethodImplOptions.NoInlining)] set => _isRequiringAccounts = value; }
        private bool _isRequiringAccounts;
        public bool IsUsingClassTracking { [MethodImpl(MethodImplOptions.NoInlining)] get => _isUsingClassTracking; [MethodImpl(MethodImplOptions.NoInlining)] set => _isUsingClassTracking = value; }
        private bool _isUsingClassTracking;
        public bool IsUsingAuditTrail { [MethodImpl(MethodImplOptions.NoInlining)] get => _isUsingAuditTrail; [MethodImpl(MethodImplOptions.NoInlining)] set => _isUsingAuditTrail = value; }
        private bool _isUsingAuditTrail;
        public bool IsAssigningJournalEntryNumbers { [MethodImpl(MethodImplOptions.NoInlining)] get => _isAssigningJournalEntryNumbers; [MethodImpl(MethodImplOptions.NoInlining)] set => _isAssigningJournalEntryNumbers = value; }
        private bool _isAssigningJournalEntryNumbers;
        /// <summary>
        /// Kept as the element's raw text; no set of allowed values is enforced here.
        /// </summary>
        public string AssignClassesTo { [MethodImpl(MethodImplOptions.NoInlining)] get => _assignClassesTo; [MethodImpl(MethodImplOptions.NoInlining)] set => _assignClassesTo = value; }
        private string _assignClassesTo;
        /// <summary>
        /// Stored as a string rather than DateTime, so the date text is not parsed or validated on
        /// read and an empty element yields an empty string, not an error.
        /// </summary>
        public string ClosingDate { [MethodImpl(MethodImplOptions.NoInlining)] get => _closingDate; [MethodImpl(MethodImplOptions.NoInlining)] set => _closingDate = value; }
        private string _closingDate;
    }

    /// <summary>
    /// Numeric settings in this group are strings, so a value such as 18.0 arrives as the text
    /// "18.0" and any arithmetic needs an explicit parse by the caller.
    /// </summary>
    public class FinanceChargePreferences
    {
        /// <summary>
        /// No range or format check happens here; a non-numeric value deserializes without error
        /// and fails only where it is parsed.
        /// </summary>
        public string AnnualInterestRate { [MethodImpl(MethodImplOptions.NoInlining)] get => _annualInterestRate; [MethodImpl(MethodImplOptions.NoInlining)] set => _annualInterestRate = value; }
        private string _annualInterestRate;
        public string MinFinanceCharge { [MethodImpl(MethodImplOptions.NoInlining)] get => _minFinanceCharge; [MethodImpl(MethodImplOptions.NoInlining)] set => _minFinanceCharge = value; }
        private string _minFinanceCharge;
        public string GracePeriod { [MethodImpl(MethodImplOptions.NoInlining)] get => _gracePeriod; [MethodImpl(MethodImplOptions.NoInlining)] set => _gracePeriod = value; }
        private string _gracePeriod;
        /// <summary>
        /// A reference object rather than a flat value; it is null when the element is absent, so
        /// reading its members needs a guard.
        /// </summary>
        public FieldRefEntity FinanceChargeAccount { [MethodImpl(MethodImplOptions.NoInlining)] get => _financeChargeAccount; [MethodImpl(MethodImplOptions.NoInlining)] set => _financeChargeAccount = value; }
        private FieldRefEntity _financeChargeAccount;
        /// <summary>
        /// Default false when the element is missing, matching the rule for every bool in these
        /// classes.
        /// </summary>
        public bool IsAssessingForOverdueCharges { [MethodImpl(MethodImplOptions.NoInlining)] get => _isAssessingForOverdueCharges; [MethodImpl(MethodImplOptions.NoInlining)] set => _isAssessingForOverdueCharges = value; }
        private bool _isAssessingForOverdueCharges;
        public string CalculateChargesFrom { [MethodImpl(MethodImplOptions.NoInlining)] get => _calculateChargesFrom; [MethodImpl(MethodImplOptions.NoInlining)] set => _calculateChargesFrom = value; }
        private string _calculateChargesFrom;
        public bool IsMarkedToBePrinted { [MethodImpl(MethodImplOptions.NoInlining)] get => _isMarkedToBePrinted; [MethodImpl(MethodImplOptions.NoInlining)] set => _isMarkedToBePrinted = value; }
        private bool _isMarkedToBePrinted;
    }

    /// <summary>
    /// Three independent flags with no rule tying them together; for example,
    /// IsUsingProgressInvoicing can deserialize as true while IsUsingEstimates is false.
    /// </summary>
    public class JobsAndEstimatesPreferences
    {
        public bool IsUsingEstimates { [MethodImpl(MethodImplOptions.NoInlining)] get => _isUsingEstimates; [MethodImpl(MethodImplOptions.NoInlining)] set => _isUsingEstimates = value; }
        private bool _isUsingEstimates;
        public bool IsUsingProgressInvoicing { [MethodImpl(MethodImplOptions.NoInlining)] get => _isUsingProgressInvoicing; [MethodImpl(MethodImplOptions.NoInlining)] set => _isUsingProgressInvoicing = value; }
        private bool _isUsingProgressInvoicing;
        public bool IsPrintingItemsWithZeroAmounts { [MethodImpl(MethodImplOptions.NoInlining)] get => _isPrintingItemsWithZeroAmounts; [MethodImpl(MethodImplOptions.NoInlining)] set => _isPrintingItemsWithZeroAmounts = value; }
        private bool _isPrintingItemsWithZeroAmounts;
    }

    /// <summary>
    /// Pairs an on/off flag with the home currency reference; the reference can be present or null
    /// regardless of the flag's value.
    /// </summary>
    public class MultiCurrencyPreferences
    {
        public bool IsMultiCurrencyOn { [MethodImpl(MethodImplOptions.NoInlining)] get => _isMultiCurrencyOn; [MethodImpl(MethodImplOptions.NoInlining)] set => _isMultiCurrencyOn = value; }
        private bool _isMultiCurrencyOn;
        /// <summary>
        /// Null when the input has no home currency element, which can happen even with
        /// IsMultiCurrencyOn true.
        /// </summary>
        public FieldRefEntity HomeCurrencyRef { [MethodImpl(MethodImplOptions.NoInlining)] get => _homeCurrencyRef; [MethodImpl(MethodImplOptions.NoInlining)] set => _homeCurrencyRef = value; }
        private FieldRefEntity _homeCurrencyRef;
    }

    /// <summary>
    /// Keeps availability and enablement as two separate flags, so a reader can see one set without
    /// the other.
    /// </summary>
    public class MultiLocationInventoryPreferences
    {
        /// <summary>
        /// Both flags default to false on absence, so a missing group and a group with both false
        /// read alike through these properties only if the group reference itself is checked first.
        /// </summary>
        public bool IsMultiLocationInventoryAvailable { [MethodImpl(MethodImplOptions.NoInlining)] get => _isMultiLocationInventoryAvailable; [MethodImpl(MethodImplOptions.NoInlining)] set => _isMultiLocationInventoryAvailable = value; }
        private bool _isMultiLocationInventoryAvailable;
        public bool IsMultiLocationInventoryEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get => _isMultiLocationInventoryEnabled; [MethodImpl(MethodImplOptions.NoInlining)] set => _isMultiLocationInventoryEnabled = value; }
        private bool _isMultiLocationInventoryEnabled;
    }

    /// <summary>
    /// Mixes a flag pair with a text value and an account reference, each bound independently by
    /// element name.
    /// </summary>
    public class PurchasesAndVendorsPreferences
    {
        public bool IsUsingInventory { [MethodImpl(MethodImplOptions.NoInlining)] get => _isUsingInventory; [MethodImpl(MethodImplOptions.NoInlining)] set => _isUsingInventory = value; }
        private bool _isUsingInventory;
        public bool IsAutomaticallyUsingDiscounts { [MethodImpl(MethodImplOptions.NoInlining)] get => _isAutomaticallyUsingDiscounts; [MethodImpl(MethodImplOptions.NoInlining)] set => _isAutomaticallyUsingDiscounts = value; }
        private bool _isAutomaticallyUsingDiscounts;
        /// <summary>
        /// A count of days held as text, so a value such as 10 arrives as "10" and must be parsed
        /// before date arithmetic.
        /// </summary>
        public string DaysBillsAreDue { [MethodImpl(MethodImplOptions.NoInlining)] get => _daysBillsAreDue; [MethodImpl(MethodImplOptions.NoInlining)] set => _daysBillsAreDue = value; }
        private string _daysBillsAreDue;
        public FieldRefEntity DefaultDiscountAccountRef { [MethodImpl(MethodImplOptions.NoInlining)] get => _defaultDiscountAccountRef; [MethodImpl(MethodImplOptions.NoInlining)] set => _defaultDiscountAccountRef = value; }
        private FieldRefEntity _defaultDiscountAccountRef;
    }

    /// <summary>
    /// Both bases are raw strings taken verbatim from the element text.
    /// </summary>
    public class ReportsPreferences
    {
        public string AgingReportBasis { [MethodImpl(MethodImplOptions.NoInlining)] get => _agingReportBasis; [MethodImpl(MethodImplOptions.NoInlining)] set => _agingReportBasis = value; }
        private string _agingReportBasis;
        public string SummaryReportBasis { [MethodImpl(MethodImplOptions.NoInlining)] get => _summaryReportBasis; [MethodImpl(MethodImplOptions.NoInlining)] set => _summaryReportBasis = value; }
        private string _summaryReportBasis;
    }

    /// <summary>
    /// Contains one nested group, PriceLevels, so this is the only group here whose settings sit
    /// two levels below the root.
    /// </summary>
    public class SalesAndCustomersPreferences
    {
        public FieldRefEntity DefaultShipMethodRef { [MethodImpl(MethodImplOptions.NoInlining)] get => _defaultShipMethodRef; [MethodImpl(MethodImplOptions.NoInlining)] set => _defaultShipMethodRef = value; }
        private FieldRefEntity _defaultShipMethodRef;
        public bool IsTrackingReimbursedExpensesAsIncome { [MethodImpl(MethodImplOptions.NoInlining)] get => _isTrackingReimbursedExpensesAsIncome; [MethodImpl(MethodImplOptions.NoInlining)] set => _isTrackingReimbursedExpensesAsIncome = value; }
        private bool _isTrackingReimbursedExpensesAsIncome;
        public bool IsAutoApplyingPayments { [MethodImpl(MethodImplOptions.NoInlining)] get => _isAutoApplyingPayments; [MethodImpl(MethodImplOptions.NoInlining)] set => _isAutoApplyingPayments = value; }
        private bool _isAutoApplyingPayments;
        /// <summary>
        /// Raw text; empty or missing input gives an empty string or null respectively, not a
        /// default value.
        /// </summary>
        public string DefaultFOB { [MethodImpl(MethodImplOptions.NoInlining)] get => _defaultFOB; [MethodImpl(MethodImplOptions.NoInlining)] set => _defaultFOB = value; }
        private string _defaultFOB;
        /// <summary>
        /// A markup held as text, so a value like 25 stays "25" with no numeric parse or range
        /// check.
        /// </summary>
        public string DefaultMarkup { [MethodImpl(MethodImplOptions.NoInlining)] get => _defaultMarkup; [MethodImpl(MethodImplOptions.NoInlining)] set => _defaultMarkup = value; }
        private string _defaultMarkup;
        /// <summary>
        /// Null when the price level element is missing; callers reading IsUsingPriceLevels must
        /// check this reference first.
        /// </summary>
        public PriceLevels PriceLevels { [MethodImpl(MethodImplOptions.NoInlining)] get => _priceLevels; [MethodImpl(MethodImplOptions.NoInlining)] set => _priceLevels = value; }
        private PriceLevels _priceLevels;
    }

    /// <summary>
    /// Deserialized from the PriceLevels element nested inside the sales and customers group, not
    /// from the root.
    /// </summary>
    public class PriceLevels
    {
        public bool IsUsingPriceLevels { [MethodImpl(MethodImplOptions.NoInlining)] get => _isUsingPriceLevels; [MethodImpl(MethodImplOptions.NoInlining)] set => _isUsingPriceLevels = value; }
        private bool _isUsingPriceLevels;
        /// <summary>
        /// Defaults to false when absent, and has no effect on the data here; it is a stored flag
        /// only.
        /// </summary>
        public bool IsRoundingSalesPriceUp { [MethodImpl(MethodImplOptions.NoInlining)] get => _isRoundingSalesPriceUp; [MethodImpl(MethodImplOptions.NoInlining)] set => _isRoundingSalesPriceUp = value; }
        private bool _isRoundingSalesPriceUp;
    }
}
