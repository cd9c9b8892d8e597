/*
 * Maps local account types and account names to the type and detail-type strings used for QB
 * Online, and adjusts tax and account fields on some PRIVERIO entities before import.
 * GetOnlineAccountType passes fifteen recognised type names through unchanged.
 * GetAccountDetailType picks one of thirteen static tables by type. GetDetailType then returns the
 * table key whose comma-separated phrases occur most often in the lowercased account name,
 * breaking ties by the smallest priority number and falling back to a per-type default.
 * FormateEntitiesForQBO fills an empty bill-payment bank account and sets IsTaxIncluded through
 * FormateTaxIncluded when the shared QBSessionManager.Country is "CA" or "AU"; for "CA" it also
 * swaps a sales line's tax code for an IsTaxable value from the lookup map. The tables are built
 * once, when the class is first used, and are only read afterwards.
 */
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExportService.Mapper
{
    /// <summary>
    /// Mapping qb's account types to the account types available online
    /// </summary>
    public class QBOMapper
    {
        /// <summary>
        /// Map the account's detail type from local to QB Online, the index indicate the priority
        /// to compare the string the smaller the higher priority
        /// </summary>
        #region Account's Type Online Map

        private static Dictionary<string, Tuple<string, int>> s_incomeDict = new Dictionary<string, Tuple<string, int>>
        {
            { "Income", new Tuple<string, int>("Fees Billed, Operating Income, Sales of Product Income, Service/Fee Income, Discounts/Refunds Given, Shipping and Delivery Income, Returns", 3) },
            { "Discounts/Refunds Given", new Tuple<string, int>("Discounts/Refunds Given, Refunds/Discounts, Discount of Product Income", 5) },
            { "ServiceFeeIncome", new Tuple<string, int>("Discount of Product Income, Sales Returns Income", 4) },
            { "Delivery", new Tuple<string, int>("Shipping and Delivery Income", 1) },
            { "Service", new Tuple<string, int>("Fees Billed, Service/Fee Income", 2) },
            { "Interest", new Tuple<string, int>("Investment Income", 6) },
            { "Late Charges Assessed", new Tuple<string, int>("Unapplied Cash Payment Income", 7) },
            { "Finance Charges", new Tuple<string, int>("Late Fee Income", 8) },
            { "Accept credit cards", new Tuple<string, int>("Sales of Product Income", 9) },
            { "Sales Tax Collected", new Tuple<string, int>("Tax Exempt Sales, Nontaxable Sales", 10) },
            { "Entertainment", new Tuple<string, int>("Promotional Meals", 11) },
            { "General", new Tuple<string, int>("Other Miscellaneous Income", 12) },
            { "Interest Income", new Tuple<string, int>("Dividend Income, Interest Earned", 13) },
            { "Insurance, medical Dent", new Tuple<string, int>("Insurance Refund", 14) },
        };

        /// <summary>
        /// Consulted for the "OtherIncome" type. As in every table here, the key is what
        /// GetDetailType returns, Item1 holds comma-separated phrases searched for in the
        /// lowercased account name, and Item2 is the tie-break priority, lowest first. The split
        /// keeps the space after each comma, so every phrase but the first matches only where a
        /// space precedes it in the name. Example: "Exchange Gain or Loss" matches only the
        /// "Exchange" phrase, count 1, so "Exchange" is returned; " gains" is not found because the
        /// name reads "gain or".
        /// </summary>
        private static Dictionary<string, Tuple<string, int>> s_otherIncomeDict = new Dictionary<string, Tuple<string, int>>
        {
            { "Income", new Tuple<string, int>("Other Miscellaneous Service Revenue, Other Primary Income, Gains, Skimming, Loss to Lawsuit", 4) },
            { "Discounts/Refunds Given", new Tuple<string, int>("Discounts/Refunds Given, Refunds/Discounts, Discount of Product Income", 1) },
            { "Discount", new Tuple<string, int>("Dividend Income, Discount", 5) },
            { "Return", new Tuple<string, int>("Discount of Product Income, Sales Returns Income", 2) },
            { "Returned Check", new Tuple<string, int>("Prior Year Overstatement of Expense, Rebate/Participation Income, Interest Earned", 3) },
            { "Delivery", new Tuple<string, int>("Shipping and Delivery Income", 6) },
            { "Usage", new Tuple<string, int>("Investment Income", 7) },
            { "Late Fee", new Tuple<string, int>("Late Fee Income", 8) },
            { "Exchange", new Tuple<string, int>("Exchange Gain or Loss", 9) },
            { "Round", new Tuple<string, int>("Other Comprehensive Income, Other Miscellaneous Income", 10) },
        };

        /// <summary>
        /// Consulted for "CostOfGoodsSold", with default "SuppliesMaterialsCogs". "Subcontractors"
        /// and "Equipment rental" carry the same phrase, so a name such as "Equipment Rental - COS"
        /// matches both once. The tie goes to priority 1, and "Subcontractors" is returned. A name
        /// matching no phrase yields the default key.
        /// </summary>
        private static Dictionary<string, Tuple<string, int>> s_costOfGoodsSoldDict = new Dictionary<string, Tuple<string, int>>
        {
            { "SuppliesMaterialsCogs", new Tuple<string, int>("Supplies & Materials - COGS", 2) },
            { "Service", new Tuple<string, int>("Job Expenses - Other", 3) },
            { "Freight, shipping costs", new Tuple<string, int>("Shipping, Freight & Delivery - COS", 5) },
            { "Equipment rental", new Tuple<string, int>("Equipment Rental - COS", 4) },
            { "Subcontractors", new Tuple<string, int>("Equipment Rental - COS", 1) },
            { "Other costs", new Tuple<string, int>("Other Costs of Services - COS", 6) },
            { "Purchases", new Tuple<string, int>("Cost of Labor - COS", 7) },
        };

        /// <summary>
        /// Consulted for "Expense", with default "Auto". Several entries share a phrase, or hold
        /// one that is part of another, so ties are common. Example: "Insurance - L &amp; P" is
        /// found once each for "Premst expns insrnc" (19), "Insurance expense" (20) and "Insurance"
        /// (15, whose phrase "insurance" is a substring of the name). All tie at count 1, and
        /// priority 15 gives "Insurance". "Bank Charges" matches only "Bank charges" and returns
        /// that key.
        /// </summary>
        private static Dictionary<string, Tuple<string, int>> s_expensesDict = new Dictionary<string, Tuple<string, int>>
        {
            { "Expenses", new Tuple<string, int>("Marketing - L & P, Advertising", 18) },
            { "Premst expns insrnc", new Tuple<string, int>("Insurance - L & P", 19) },
            { "Insurance expense", new Tuple<string, int>("Insurance - L & P", 20) },
            { "Maintenance & repair", new Tuple<string, int>("Maintenance and Repair - Equipment", 6) },
            { "Maintenance", new Tuple<string, int>("Maintenance and Repair - Building and Machinery", 21) },
            { "Equipment rental", new Tuple<string, int>("Equipment Rental, Dues and Subscriptions", 5) },
            { "Interest", new Tuple<string, int>("Interest Paid, Interest Paid - S/T Borrowings, Interest Paid - L/T Borrowings", 7) },
            { "Bank charges", new Tuple<string, int>("Bank Charges", 8) },
            { "Royalty", new Tuple<string, int>("Janitorial, Lawn and Landscaping", 9) },
            { "Legal fees", new Tuple<string, int>("Legal and Professional Fees", 10) },
            { "Payroll expenses", new Tuple<string, int>("Payroll Expenses", 11) },
            { "Payroll taxes", new Tuple<string, int>("Discount of Product Income, Sales Returns Income", 12) },
            { "Supplies expense Office", new Tuple<string, int>("Office Expenses", 14) },
            { "Local transportation", new Tuple<string, int>("Automobile Expense", 13) },
            { "Rent expense", new Tuple<string, int>("Rent or Lease of Buildings", 16) },
            { "Office supplies", new Tuple<string, int>("Office/General Administrative Expenses", 4) },
            { "Insurance", new Tuple<string, int>("Insurance", 15) },
            { "Telephone", new Tuple<string, int>("Telephone Expense", 23) },
            { "Utilities", new Tuple<string, int>("Utilities", 24) },
            { "Depreciation", new Tuple<string, int>("Depreciation, Expense", 25) },
            { "Amortization", new Tuple<string, int>("Depletion, Amortization", 26) },
            { "Amortization of org costs", new Tuple<string, int>("Amortization Expense", 17) },
            { "Training & reference material", new Tuple<string, int>("Continuing Education", 28) },
            { "Auto", new Tuple<string, int>("Commissions and fees", 29) },
            { "Travel", new Tuple<string, int>("Travel", 30) },
            { "Travel expense general & admin", new Tuple<string, int>("Travel - L & P", 31) },
            { "Travel expenses selling", new Tuple<string, int>("Meals and Entertainment", 32) },
            { "Entertainment", new Tuple<string, int>("Logal In Transit Remittance Exp", 33) },
            { "Other SG&A expenses", new Tuple<string, int>("Postage and Delivery", 34) },
            { "Postage & shipping", new Tuple<string, int>("Professional Fees", 35) },
            { "Selling expense", new Tuple<string, int>("Job Expenses: Other", 36) },
            { "Office/general administrative expenses", new Tuple<string, int>("Workers Compensation", 37) },
            { "Wages", new Tuple<string, int>("Wages Paid", 38) },
            { "Salaries", new Tuple<string, int>("Employee Benefit Programs", 1) },
            { "Dues & subscriptions", new Tuple<string, int>("Dues and Subscriptions", 40) },
            { "Disposal fee", new Tuple<string, int>("Printing and Reproduction", 41) },
            { "Credit card charge", new Tuple<string, int>("Stationery and Printing", 42) },
            { "Mortgage Interest", new Tuple<string, int>("Mortgage Interest", 43) },
            { "Janitorial/exterminator", new Tuple<string, int>("Janitorial, Lawn and Landscaping", 44) },
            { "Security services", new Tuple<string, int>("Building Repair", 45) },
            { "Coffee & soda", new Tuple<string, int>("Business Licenses and permits", 46) },
            { "Repair & maintenance", new Tuple<string, int>("Repair and Maintenance", 47) },
            { "Contract labor", new Tuple<string, int>("Repair and Maintenance", 48) },
            { "Advertising", new Tuple<string, int>("Promotional", 49) },
            { "Marketing expense", new Tuple<string, int>("Promotional Meals", 50) },
            { "Sales promotion expense", new Tuple<string, int>("Printing and Reproduction", 51) },
            { "Security and guard services", new Tuple<string, int>("Business Licenses and permits", 52) },
            { "Business gifts", new Tuple<string, int>("Promotional Meals", 53) },
            { "Customer parties", new Tuple<string, int>("Promotional Meals", 54) },
            { "Other selling expense", new Tuple<string, int>("Professional Fees: Broker Fees", 55) },
            { "Other general and admin expenses", new Tuple<string, int>("Continuing Education", 56) },
        };

        /// <summary>
        /// Consulted for "OtherExpense", with default "DividendDisallowed". Example: "Exchange Gain
        /// or Loss" matches "Foreign exchange" (9) and "Unrealized foreign exchange losses" (25)
        /// once each, so "Foreign exchange" is returned. "Penalties &amp; settlements" and
        /// "Penalties &amp; Settlements" can both be keys because the default string comparer is
        /// case-sensitive. An exact duplicate key would make the initializer throw the first time
        /// the class is used.
        /// </summary>
        private static Dictionary<string, Tuple<string, int>> s_otherExpensesDict = new Dictionary<string, Tuple<string, int>>
        {
            { "Amortization of Bond Interest", new Tuple<string, int>("Other Miscellaneous Expense", 1) },
            { "DividendDisallowed", new Tuple<string, int>("Promotional Meals", 2) },
            { "Depreciation expenses", new Tuple<string, int>("Logal In Transit Remittance Exp", 3) },
            { "Refund expenses", new Tuple<string, int>("Payroll Adjustments, Prior Year Overstatement of Income", 4) },
            { "Payroll clearing", new Tuple<string, int>("Building Repair", 5) },
            { "Stock compensation expense", new Tuple<string, int>("Debits in CTA", 6) },
            { "Pension plan contributions", new Tuple<string, int>("Tax Exempt Sales", 7) },
            { "Other pension plan expense", new Tuple<string, int>("Tax Exempt Sales", 8) },
            { "Foreign exchange", new Tuple<string, int>("Exchange Gain or Loss", 9) },
            { "Penalties & settlements", new Tuple<string, int>("Payroll Expenses", 10) },
            { "Meals and Entertainment", new Tuple<string, int>("Commissions and fees", 11) },
            { "Finance costs", new Tuple<string, int>("Dues and Subscriptions", 12) },
            { "Other investment expense", new Tuple<string, int>("Physical Therapy", 14) },
            { "Gains/Losses", new Tuple<string, int>("Losses to Lawsuits", 15) },
            { "Travel expenses selling", new Tuple<string, int>("Taxes paid, Tax-Other", 16) },
            { "Refund/Cash Over and Short", new Tuple<string, int>("Payroll Adjustments, Prior Year Overstatement of Income", 17) },
            { "Charitable contributions", new Tuple<string, int>("Other Miscellaneous Expense", 18) },
            { "Vehicle expenses", new Tuple<string, int>("Automobile Expense", 19) },
            { "Interest expense", new Tuple<string, int>("Interest Paid", 20) },
            { "Other expenses", new Tuple<string, int>("Property, Other", 21) },
            { "Income tax expense", new Tuple<string, int>("Taxes Paid", 22) },
            { "Bad debt expense", new Tuple<string, int>("Provision for Bad Debts", 23) },
            { "Realized foreign exchange losses", new Tuple<string, int>("Currency Revaluation Conversion Account", 24) },
            { "Unrealized foreign exchange losses", new Tuple<string, int>("Exchange Gain or Loss", 25) },
            { "Write-off of organization costs", new Tuple<string, int>("Amortization Expense", 26) },
            { "Penalties & Settlements", new Tuple<string, int>("Other Miscellaneous Expense", 27) },
            { "Other non-operating expenses", new Tuple<string, int>("Other Miscellaneous Expense", 28) },
            { "Other losses", new Tuple<string, int>("Loss Realization Gaming Liability", 29) },
            { "Write-off of assets", new Tuple<string, int>("Currency Revaluation Conversion Account", 30) },
            { "Physical therapy", new Tuple<string, int>("Physical Therapy", 31) },
            { "Utilities 1", new Tuple<string, int>("Utilities", 32) },
        };

        /// <summary>
        /// Consulted for "Bank", with default "CashOnHand". The phrases here are single tokens
        /// without spaces, so a name must contain them written that way. "Business Savings"
        /// contains "savings" and yields "Cash in savings 1". "Money Market" does not contain
        /// "moneymarket", so it falls back to the default. A name that does contain "moneymarket"
        /// ties "Bank Account 1" (4) with "Industrial Bank" (5) and yields "Bank Account 1".
        /// </summary>
        private static Dictionary<string, Tuple<string, int>> s_bankAccountsDict = new Dictionary<string, Tuple<string, int>>
        {
            { "CashOnHand", new Tuple<string, int>("Checking", 2) },
            { "Cash", new Tuple<string, int>("CashOnHand", 1) },
            { "Bank Account 1", new Tuple<string, int>("Moneymarket", 4) },
            { "Industrial Bank", new Tuple<string, int>("Moneymarket", 5) },
            { "Petty Cash Account 1", new Tuple<string, int>("CashOnHand", 3) },
            { "Undeposited Funds", new Tuple<string, int>("CashOnHand", 6) },
            { "Cash in savings 1", new Tuple<string, int>("Savings", 7) },
            { "Cash Advance", new Tuple<string, int>("OtherEarmarkedFunds", 8) },
        };

        /// <summary>
        /// Consulted for "OtherCurrentAsset", with default "UndepositedFunds". Each value holds one
        /// token, so the highest count possible is 1 and the priority decides among all hits.
        /// Example: "Inventory" matches "receivable Scrap Metal 1 100" (8) and "Account Receivable
        /// 1" (27), returning the first. "Undeposited Funds", written with a space, contains no
        /// token and gets the default.
        /// </summary>
        private static Dictionary<string, Tuple<string, int>> s_otherCurrentAssetsDict = new Dictionary<string, Tuple<string, int>>
        {
            { "receivable Forklifts 1 000", new Tuple<string, int>("PropertyHeldForInvestment", 7) },
            { "receivable Scrap Metal 1 100", new Tuple<string, int>("Inventory", 8) },
            { "UndepositedFunds", new Tuple<string, int>("AccountsReceivable", 9) },
            { "OUT OF SCOPE", new Tuple<string, int>("OtherShortTermInvestments", 3) },
            { "receivable Phone 1 200", new Tuple<string, int>("Retirement", 10) },
            { "receivables Scrap Metal 1 001", new Tuple<string, int>("Supplies", 11) },
            { "Page 34: Normal Balance On Credit Side", new Tuple<string, int>("IntangibleAssets", 12) },
            { "Disposal", new Tuple<string, int>("PrepaidExpenses", 5) },
            { "Page 33: Normal Balance On Debit Side", new Tuple<string, int>("UndepositedFunds", 13) },
            { "Aging Receivable", new Tuple<string, int>("PPP", 6) },
            { "Furniture & fixtures Moving van 2 00", new Tuple<string, int>("EmployeeCashAdvances", 14) },
            { "receivable Laptops 1 001", new Tuple<string, int>("AllowanceForBadDebts", 15) },
            { "receivables", new Tuple<string, int>("AssetsAvailableForSale", 1) },
            { "Page 36: Normal Balance On Credit Side", new Tuple<string, int>("LoansToOfficers", 16) },
            { "Other current assets", new Tuple<string, int>("DevelopmentCosts", 17) },
            { "Cost of goods sold", new Tuple<string, int>("OtherCurrentAssets", 2) },
            { "grader", new Tuple<string, int>("LeaseBuyout", 18) },
            { "truck Forklift", new Tuple<string, int>("OtherArrangements", 19) },
            { "Inventory asset 60€", new Tuple<string, int>("SecurityDeposits", 20) },
            { "Page 35: Normal Balance On Credit Side", new Tuple<string, int>("PendingInsuranceClaim", 21) },
            { "Undeposited Funds 1", new Tuple<string, int>("SecurityDepositAssets", 22) },
            { "Page 34: Normal Balance On debit Side", new Tuple<string, int>("CurrentPortion", 23) },
            { "Account Receivable 1", new Tuple<string, int>("Inventory", 27) },
            { "Undeposited Funds(1)", new Tuple<string, int>("UndepositedFunds", 24) },
            { "OUT OF SCOPE(1)", new Tuple<string, int>("DepositsHeldInEscrow", 25) },
            { "Undeposited Funds 2", new Tuple<string, int>("InvestmentTaxCredit", 26) },
            { "Paiement en attente", new Tuple<string, int>("Supplies", 4) },
        };

        /// <summary>
        /// Consulted for "FixedAsset", with default "Land". Example: "Vehicles" matches the token
        /// held by "Computer &amp; Equipment" (11) and by "Trucks" (22), so "Computer &amp;
        /// Equipment" is returned. "Office Equipment" contains only "equipment" and returns the key
        /// " de Location", leading space included.
        /// </summary>
        private static Dictionary<string, Tuple<string, int>> s_fixedAssetsDict = new Dictionary<string, Tuple<string, int>>
        {
            { " de Location", new Tuple<string, int>("Equipment", 5) },
            { "Fixed assets", new Tuple<string, int>("DepletableAssets", 6) },
            { "room: August", new Tuple<string, int>("ConstructionInProgress", 4) },
            { "Fixed Assets", new Tuple<string, int>("FixtureAndEquipment", 7) },
            { "fixtures & equipment", new Tuple<string, int>("OfficeFurniture", 8) },
            { "Electronic Equipment", new Tuple<string, int>("EquipmentSubjectToCapitalLease", 9) },
            { "building", new Tuple<string, int>("AccumulatedAmortizationOfNonCurrentAssets", 10) },
            { "Computer & Equipment", new Tuple<string, int>("Vehicles", 11) },
            { "Mold Machines", new Tuple<string, int>("MachinesAndEquipment", 12) },
            { "Land and building", new Tuple<string, int>("Buildings", 13) },
            { "room: March", new Tuple<string, int>("AccumulatedDepletion", 14) },
            { "system", new Tuple<string, int>("LeaseholdImprovements", 15) },
            { "Land", new Tuple<string, int>("AccumulatedDepreciationOnDepletableAssets", 3) },
            { "Furniture And Fixtures", new Tuple<string, int>("LandImprovements", 16) },
            { "Machinery and equipement", new Tuple<string, int>("Land", 17) },
            { "Vehicle", new Tuple<string, int>("AccumulatedDepreciation", 18) },
            { "Pension clearing", new Tuple<string, int>("NonCurrentAssets", 1) },
            { "room: January", new Tuple<string, int>("ConstructionInProgress", 19) },
            { "Buildings and Improvements", new Tuple<string, int>("NonCurrentAssets", 2) },
            { "Leasehold improvements", new Tuple<string, int>("LeaseholdImprovements", 20) },
            { "Office furniture", new Tuple<string, int>("OfficeFurniture", 21) },
            { "Trucks", new Tuple<string, int>("Vehicles", 22) },
            { "Accumulated depreciation", new Tuple<string, int>("AccumulatedDepreciation", 23) },
            { "Tools", new Tuple<string, int>("MachinesAndEquipment", 24) },
            { "Furniture & equipment", new Tuple<string, int>("FixtureAndEquipment", 25) },
            { "Construction in progress", new Tuple<string, int>("ConstructionInProgress", 26) },
            { "Other fixed assets", new Tuple<string, int>("OtherFixedAssets", 27) },
        };

        /// <summary>
        /// Consulted for "OtherAsset", with default "OtherLongTermAssets". Keys that differ only in
        /// case or accent are separate entries. Example: "Goodwill" matches the "goodwill" token at
        /// priorities 1 and 16, so "Account du crédit de compensation (Deprec" is returned rather
        /// than "Goodwill".
        /// </summary>
        private static Dictionary<string, Tuple<string, int>> s_otherAssetsDict = new Dictionary<string, Tuple<string, int>>
        {
            { "account de la debite de compensation (Deprec", new Tuple<string, int>("CoOwnedAccountLoans", 3) },
            { "account du crédit de compensation (Deprecati", new Tuple<string, int>("InvestmentInPartnershipsOrJointVentures", 4) },
            { "Invesments", new Tuple<string, int>("AdvancesToPartnership", 5) },
            { "OtherLongTermAssets", new Tuple<string, int>("OtherLongTermInvestments", 6) },
            { "Property", new Tuple<string, int>("DepreciableAssets", 7) },
            { "Account de la dette de compensation (Deprec", new Tuple<string, int>("AccumulatedAmortizationOfNonCurrentAssets", 2) },
            { "Account du crédit de compensation (Deprec", new Tuple<string, int>("Goodwill", 1) },
            { "telephone", new Tuple<string, int>("OrganizationalCosts", 8) },
            { "Compte d'actif de compensation", new Tuple<string, int>("Licences", 9) },
            { "account de la debite de compensation (Deprecati", new Tuple<string, int>("Intangibles", 10) },
            { "account du crédit de compensation (Deprec", new Tuple<string, int>("DevelopmentCosts", 11) },
            { "Security deposits", new Tuple<string, int>("SecurityDeposits", 13) },
            { "Organization costs", new Tuple<string, int>("OrganizationalCosts", 14) },
            { "account de la dette de compensation (Deprecati", new Tuple<string, int>("Patents", 15) },
            { "Goodwill", new Tuple<string, int>("Goodwill", 16) },
            { "Account de la débite de compensation (Deprec", new Tuple<string, int>("Patents", 17) },
            { "Perm scpe papiere", new Tuple<string, int>("SecurityDepositAssets", 18) },
            { "Phone", new Tuple<string, int>("SecurityDeposits", 12) },
        };

        /// <summary>
        /// Consulted for "OtherCurrentLiability", with default "OtherCurrentLiabilities". Example:
        /// "SalesTaxPayable" matches "OtherCurrentLiabilities" (1) and "Sales tax payable" (10),
        /// giving "OtherCurrentLiabilities"; tokens such as "incometaxpayable" are not substrings
        /// of that name. "OtherShortTermLiability" ties five keys, and priority 2 gives "OUT OF
        /// SCOPE 2".
        /// </summary>
        private static Dictionary<string, Tuple<string, int>> s_otherCurrentLiabilitiesDict = new Dictionary<string, Tuple<string, int>>
        {
            { "Prpd Rnt Northwind Holdings", new Tuple<string, int>("OverhangPayable", 13) },
            { "Tax Payable", new Tuple<string, int>("IncomeTaxPayable", 14) },
            { "OUT OF SCOPE", new Tuple<string, int>("LineOfCredit", 15) },
            { "Pension Payable", new Tuple<string, int>("LoanPayable", 16) },
            { "Payroll Liabilities", new Tuple<string, int>("GlobalTaxPayable", 7) },
            { "OtherCurrentLiabilities", new Tuple<string, int>("SalesTaxPayable", 1) },
            { "OUT OF SCOPE 2", new Tuple<string, int>("OtherShortTermLiability", 2) },
            { "Page 37: Normal Balance On Credit Side", new Tuple<string, int>("PenaltiesPayable", 3) },
            { "iPhone", new Tuple<string, int>("MortgagePayable", 4) },
            { "Credit Card", new Tuple<string, int>("LoansOverFiveYears", 5) },
            { "OUT OF SCOPE 1", new Tuple<string, int>("NotePayable", 8) },
            { "Sales tax payable", new Tuple<string, int>("SalesTaxPayable", 10) },
            { "Accrued liabilities", new Tuple<string, int>("AccruedLiabilities", 11) },
            { "Accrued Salaries", new Tuple<string, int>("CurrentPart", 17) },
            { "Parts-Window and System", new Tuple<string, int>("LoansOverOneYear", 18) },
            { "DESIGNATED WORKSPACES", new Tuple<string, int>("IncomeTaxPayable", 19) },
            { "Paiement en attente", new Tuple<string, int>("OtherShortTermLiability", 20) },
            { "Harbor Supply - Maple Partners", new Tuple<string, int>("OtherShortTermLiability", 21) },
            { "Paypal Transfer", new Tuple<string, int>("OtherShortTermLiability", 22) },
            { "Direct Debit Payment", new Tuple<string, int>("OtherLiabilities", 23) },
            { "Paypal Express Account", new Tuple<string, int>("OtherShortTermLiability", 24) },
            { "Workers Compensation Payable", new Tuple<string, int>("LongTermLiability", 25) },
            { "Credit card(1)", new Tuple<string, int>("GlobalTaxPayable", 26) },
            { "Customer Prepayments", new Tuple<string, int>("CustomerDeposits", 27) },
            { "Escrow", new Tuple<string, int>("HolidayPay", 28) },
            { "loss", new Tuple<string, int>("SecurityDepositLiabilities", 29) },
            { "Peschcement cir", new Tuple<string, int>("ObligationsUnderSignatoryAccounts", 30) },
            { "Account de la débite de compensation (Deprec", new Tuple<string, int>("RequireSalesTaxPayable", 31) },
            { "Account du crédit de compensation (Deprecati", new Tuple<string, int>("TaxesPayable", 32) },
            { "Other accrued liabilities", new Tuple<string, int>("WithholdingSecurityDeposits", 33) },
        };

        /// <summary>
        /// Consulted for "LongTermLiability", with default "NotesPayable". Example:
        /// "AccumulatedAmortizationOfNonCurrentAssets" contains the tokens at priorities 5, 11 and
        /// 15, the last being the shorter "accumulatedamortization". The lowest priority wins, so
        /// "Page 36: Normal Balance On Credit Side" is returned.
        /// </summary>
        private static Dictionary<string, Tuple<string, int>> s_longTermLiabilitiesDict = new Dictionary<string, Tuple<string, int>>
        {
            { "NotesPayable", new Tuple<string, int>("NotesPayable", 3) },
            { "BLV on car", new Tuple<string, int>("InvestmentInPartnershipsOrJointVentures", 1) },
            { "Loans from Director", new Tuple<string, int>("LoansToShareholders", 2) },
            { "Construction loan for building", new Tuple<string, int>("DepreciableAssets", 4) },
            { "Page 36: Normal Balance On Credit Side", new Tuple<string, int>("AccumulatedAmortizationOfNonCurrentAssets", 5) },
            { "Business promo", new Tuple<string, int>("AllowanceForBadDebts", 6) },
            { "Long-term Debt", new Tuple<string, int>("AccumulatedDepreciation", 7) },
            { "Paycheck Protection Program", new Tuple<string, int>("Goodwill", 8) },
            { "Financing of our vehicles", new Tuple<string, int>("OrganizationalCosts", 9) },
            { "Building Loan", new Tuple<string, int>("Licences", 10) },
            { "MORTGAGE LOAN", new Tuple<string, int>("AccumulatedAmortizationOfNonCurrentAssets", 11) },
            { "Wages Payable", new Tuple<string, int>("DevelopmentCosts", 12) },
            { "Cash advance", new Tuple<string, int>("Intangibles", 13) },
            { "Paycheck Protection Program 1", new Tuple<string, int>("Patents", 14) },
            { "Truck note", new Tuple<string, int>("AccumulatedAmortization", 15) },
            { "Auto loan 2013 sedan #0001", new Tuple<string, int>("AccumulatedDepletion", 16) },
            { "truck", new Tuple<string, int>("CopyrightAndIPPPGA", 17) },
            { "BLV ON VAN", new Tuple<string, int>("LongTermInvestments", 18) },
            { "Bank Line Of Credit", new Tuple<string, int>("LoansFromPartnership", 19) },
            { "Loans & Notes Payable", new Tuple<string, int>("LoansToPartnership", 20) },
        };

        /// <summary>
        /// Consulted for "Equity", with default "OwnersEquity". Tokens have no spaces, so "Retained
        /// Earnings" matches nothing and yields "OwnersEquity". "RetainedEarnings" ties "Retained
        /// Earnings" (10) with "Retained" (17) and yields "Retained Earnings". "TreasuryStock"
        /// contains "treasury" as well as "treasurystock", so "Draws" (2) beats "Resources provided
        /// by member" (14).
        /// </summary>
        private static Dictionary<string, Tuple<string, int>> s_equityDict = new Dictionary<string, Tuple<string, int>>
        {
            { "Owners Valuation Account", new Tuple<string, int>("PaidInCapital", 8) },
            { "Reserved Surplus", new Tuple<string, int>("ReservesSurplus", 9) },
            { "Retained Earnings", new Tuple<string, int>("RetainedEarnings", 10) },
            { "OwnersEquity", new Tuple<string, int>("OwnersEquity", 1) },
            { "Draws", new Tuple<string, int>("Treasury", 2) },
            { "Shareholder Contributions", new Tuple<string, int>("CommonStockPreferred", 3) },
            { "Shareholder Distributions", new Tuple<string, int>("CommonStockPreferred", 4) },
            { "Drawings", new Tuple<string, int>("DevelopmentCosts", 5) },
            { "Shareholders Loan", new Tuple<string, int>("PartnerEquity", 6) },
            { "Partners Value", new Tuple<string, int>("AccumulatedDepreciation", 7) },
            { "Common Stock", new Tuple<string, int>("AccumulatedAmortization", 13) },
            { "Resources provided by member", new Tuple<string, int>("TreasuryStock", 14) },
            { "Opening balance equity", new Tuple<string, int>("AccumulatedOtherComprehensiveIncome", 15) },
            { "Resources provided by shareholder", new Tuple<string, int>("PaidInCapital", 16) },
            { "Retained", new Tuple<string, int>("RetainedEarnings", 17) },
            { "Home Owners' equity", new Tuple<string, int>("OwnersEquity", 18) },
            { "Investments", new Tuple<string, int>("PaidInCapital", 19) },
            { "Owner contributions", new Tuple<string, int>("OwnersEquity", 20) },
            { "Owner draws", new Tuple<string, int>("Treasury", 21) },
            { "Shareholder Capital Account", new Tuple<string, int>("Patents", 22) },
            { "Capital", new Tuple<string, int>("Copyrights", 23) },
            { "Other comprehensive income", new Tuple<string, int>("DevelopmentCosts", 24) },
            { "Issuance of preferred stock", new Tuple<string, int>("AmountDueFromAffiliates", 25) },
            { "Dividends paid", new Tuple<string, int>("DepreciableAssets", 26) },
            { "Personal Use", new Tuple<string, int>("OtherEquity", 27) },
            { "Treasury stock", new Tuple<string, int>("AccumulatedOtherComprehensiveIncome", 28) },
        };

        /// <summary>
        /// Consulted for "AccountsPayable", whose default is the same string. Example: "Trade
        /// Accounts Payable" contains "accounts payable" (priority 1) and "trade accounts payable"
        /// (priority 2) once each, so "AccountsPayable" is returned. The first entry's second
        /// phrase is " a/p" with its leading space, so a name starting with "A/P", or holding
        /// "(A/P)", does not match it.
        /// </summary>
        private static Dictionary<string, Tuple<string, int>> s_accountsPayableDict = new Dictionary<string, Tuple<string, int>>
        {
            { "AccountsPayable", new Tuple<string, int>("Accounts Payable, A/P", 1) },
            { "Trade payables", new Tuple<string, int>("Trade Accounts Payable", 2) },
            { "Vendor payables", new Tuple<string, int>("Vendor Payables", 3) },
        };
        #endregion

        #region GetOnlineAccountType

        /// <summary>
        /// Get the account type from the online dict
        /// </summary>
        /// <param name="accountType"> The source account type </param>
        /// <returns> The account type from online dict, empty if no matching account type </returns>
        public static string GetOnlineAccountType(string accountType)
        {
            // Recognised names are compared exactly and case-sensitively, then returned unchanged,
            // so "expense" or "Expense " falls to the default. A null accountType also reaches the
            // default branch and yields an empty string.
            switch (accountType)
            {
                case "AccountsPayable":
                    return "AccountsPayable";

                case "AccountsReceivable":
                    return "AccountsReceivable";

                case "Bank":
                    return "Bank";

                case "CostOfGoodsSold":
                    return "CostOfGoodsSold";

                case "CreditCard":
                    return "CreditCard";

                case "Equity":
                    return "Equity";

                case "Expense":
                    return "Expense";

                case "FixedAsset":
                    return "FixedAsset";

                case "Income":
                    return "Income";

                case "LongTermLiability":
                    return "LongTermLiability";

                case "OtherAsset":
                    return "OtherAsset";

                case "OtherCurrentAsset":
                    return "OtherCurrentAsset";

                case "OtherCurrentLiability":
                    return "OtherCurrentLiability";

                case "OtherExpense":
                    return "OtherExpense";

                case "OtherIncome":
                    return "OtherIncome";

                default:
                    return string.Empty;
            }
        }
        #endregion

        #region GetOnlineAccountDetailType

        /// <summary>
        /// Get the account detail type from the online dicts
        /// </summary>
        /// <param name="accountType"> The source account type </param>
        /// <param name="accountName"> The source account name </param>
        /// <returns> The account detail type from online dict, empty if no matching account type </returns>
        public static string GetAccountDetailType(string accountType, string accountName)
        {
            // This check runs before the type switch, so a null or empty name returns an empty
            // string even for "AccountsReceivable" and "CreditCard", which otherwise ignore the
            // name. It also keeps a null name away from ToLower in GetDetailType.
            if (string.IsNullOrEmpty(accountName))
            {
                return string.Empty;
            }
            switch (accountType)
            {
                // Each table case passes three things: the name, the key to return when no phrase
                // matches, and the table for that type. The default need not be a key of that
                // table.
                case "AccountsPayable":
                    return GetDetailType(accountName, "AccountsPayable", s_accountsPayableDict);

                // This type, like "CreditCard", has no table: any non-empty name gets the type
                // name itself as its detail type.
                case "AccountsReceivable":
                    return "AccountsReceivable";

                case "Bank":
                    return GetDetailType(accountName, "CashOnHand", s_bankAccountsDict);

                case "CostOfGoodsSold":
                    return GetDetailType(accountName, "SuppliesMaterialsCogs", s_costOfGoodsSoldDict);

                case "CreditCard":
                    return "CreditCard";

                case "Equity":
                    return GetDetailType(accountName, "OwnersEquity", s_equityDict);

                case "Expense":
                    return GetDetailType(accountName, "Auto", s_expensesDict);

                case "FixedAsset":
                    return GetDetailType(accountName, "Land", s_fixedAssetsDict);

                case "Income":
                    // Income examples: "Shipping and Delivery Income" matches only "Delivery",
                    // because the "Income" entry's copy of that phrase carries a leading space.
                    // "Fees Billed - Service/Fee Income" scores 2 on both "Income" (3) and
                    // "Service" (2), and "Service" wins on priority.
                    return GetDetailType(accountName, "ServiceFeeIncome", s_incomeDict);

                case "LongTermLiability":
                    return GetDetailType(accountName, "NotesPayable", s_longTermLiabilitiesDict);

                case "OtherAsset":
                    return GetDetailType(accountName, "OtherLongTermAssets", s_otherAssetsDict);

                case "OtherCurrentAsset":
                    return GetDetailType(accountName, "UndepositedFunds", s_otherCurrentAssetsDict);

                case "OtherCurrentLiability":
                    return GetDetailType(accountName, "OtherCurrentLiabilities", s_otherCurrentLiabilitiesDict);

                case "OtherExpense":
                    return GetDetailType(accountName, "DividendDisallowed", s_otherExpensesDict);

                case "OtherIncome":
                    // "OtherMiscellaneousIncome" is not one of s_otherIncomeDict's keys, so a name
                    // with no match gets a value that no entry of that table returns.
                    return GetDetailType(accountName, "OtherMiscellaneousIncome", s_otherIncomeDict);

                default:
                    return string.Empty;
            }
        }
        #endregion

        #region GetDetailType

        /// <summary>
        /// Get the detail type in the dict, the biggest match the higher priority
        /// </summary>
        /// <param name="accountName"> Account's name </param>
        /// <param name="defaultDetailType"> Detail type if no match </param>
        /// <param name="detailTypeDict"> Dict containing name as key and a list of match item and the priority as value, Item1: Matching string, Item2: Index </param>
        private static string GetDetailType(string accountName, string defaultDetailType, Dictionary<string, Tuple<string, int>> detailTypeDict)
        {
            // Only the name is lowercased here; each entry's phrases are lowercased in the loop,
            // so matching ignores case on both sides. Matching is plain substring search with no
            // word boundaries.
            accountName = accountName.ToLower();
            // Holds, for each table key, the number of its phrases found in the name and its
            // priority. One entry is added per table entry, so these keys stay unique.
            Dictionary<string, Tuple<int, int>> matchTimeToIndexDict = new Dictionary<string, Tuple<int, int>>();
            foreach (KeyValuePair<string, Tuple<string, int>> pair in detailTypeDict)
            {
                // Split(',') keeps surrounding spaces, so "a, b" yields "a" and " b". A null Item1
                // gives null through the ?. chain and counts as zero matches.
                string[] phrases = pair.Value.Item1?.ToLower()?.Split(',');
                // Each phrase counts at most once, however often it occurs. Example: "Fees Billed,
                // Service/Fee Income" against "fees billed - service/fee income" gives 2.
                int matchTime = phrases == null ? 0 : phrases.Count(x => accountName.Contains(x));
                matchTimeToIndexDict.Add(pair.Key, new Tuple<int, int>(matchTime, pair.Value.Item2));
            }
            // Groups entries by match count and keeps the group with the highest count. First
            // throws on an empty table, so every table passed in needs at least one entry. When
            // nothing matches, this is the single group with count 0.
            IGrouping<int, KeyValuePair<string, Tuple<int, int>>> topGroup = matchTimeToIndexDict.GroupBy(kv => kv.Value.Item1).OrderByDescending(g => g.Key).First();
            // Reduces the group to the entry with the smallest priority; on equal priorities, the
            // entry met earlier in enumeration is kept. Example: Service with count 2 and priority
            // 2, against Income with count 2 and priority 3, gives Service.
            KeyValuePair<string, Tuple<int, int>> bestMatch = topGroup.Aggregate((l, r) => l.Value.Item2 > r.Value.Item2 ? r : l);

            // A top count of 0 means no phrase was found in the name, so the default is returned.
            // Otherwise the result is the winning table key, not the phrase that matched.
            return bestMatch.Value.Item1 == 0 ? defaultDetailType : bestMatch.Key;
        }
        #endregion

        #region FormateEntitiesForQBO

        /// <summary>
        /// Format the tax and account values of certain entities
        /// before they are imported to QBO
        /// </summary>
        /// <param name="priverioEntity">PRIVERIO Entity</param>
        /// <param name="qbEntity">QB Entity the PRIVERIO entity was mapped from</param>
        /// <param name="lookupMap">Lookup values by entity name</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void FormateEntitiesForQBO(PRIVERIOEntity priverioEntity, QBEntity qbEntity, Dictionary<string, Dictionary<string, object>> lookupMap = null)
        {
            // If either argument is null, nothing is changed.
            if (priverioEntity == null || qbEntity == null)
            {
                return;
            }

            // Bill payments take only this branch, so they skip the CA/AU tax-included formatting
            // below.
            if (priverioEntity is BillPaymentEntity billPaymentEntity)
            {
                if (billPaymentEntity != null &&
                    string.IsNullOrEmpty(billPaymentEntity.BankAccount))
                {
                    // A null or empty bank account is filled with the credit card account, which
                    // may itself be null or empty; a non-empty bank account is kept.
                    billPaymentEntity.BankAccount = billPaymentEntity.CreditCardAccount;
                }
            }
            else if (QBSessionManager.Country == "CA" || QBSessionManager.Country == "AU")
            {
                // Only the first source line's tax code is used. It stays null when that line list
                // is null or empty, or its first element is null. Unless IsTaxIncluded is "Yes", a
                // null code makes FormateTaxIncluded write "NotApplicable" for purchases.
                FieldRefEntity salesTaxCode = null;
                if (priverioEntity is PurchaseOrderEntity)
                {
                    // The QB entity for a purchase order must be a
                    // Dalteren.PRIVERIO.PurchaseOrder. With any other type, the as-cast gives null
                    // and the property access on the next line throws NullReferenceException.
                    var purchaseOrder = qbEntity as Dalteren.PRIVERIO.PurchaseOrder;
                    if (purchaseOrder.ExpenseItemLines != null && purchaseOrder.ExpenseItemLines.Count > 0 && purchaseOrder.ExpenseItemLines[0] != null)
                    {
                        salesTaxCode = purchaseOrder.ExpenseItemLines[0].SalesTaxCode;
                    }
                    // Passing false selects the purchase rules: only IsTaxIncluded and the tax
                    // code decide the result, and the entity's Tax field is not read.
                    FormateTaxIncluded(priverioEntity, purchaseOrder.IsTaxIncluded, salesTaxCode, false);
                }
                else if (priverioEntity is PurchaseLineEntity)
                {
                    //Invalid Input on IsTaxable
                    dynamic qbPurchaseLine = qbEntity;
                    // These members are bound at run time. The QB object must expose
                    // ExpenseItemLines and IsTaxIncluded, and ItemLines whenever the expense lines
                    // are absent or empty. Expense lines take precedence over item lines.
                    if (qbPurchaseLine.ExpenseItemLines != null && qbPurchaseLine.ExpenseItemLines.Count > 0 && qbPurchaseLine.ExpenseItemLines[0] != null)
                    {
                        salesTaxCode = qbPurchaseLine.ExpenseItemLines[0].SalesTaxCode;
                    }
                    else if (qbPurchaseLine.ItemLines != null && qbPurchaseLine.ItemLines.Count > 0 && qbPurchaseLine.ItemLines[0] != null)
                    {
                        salesTaxCode = qbPurchaseLine.ItemLines[0].SalesTaxCode;
                    }
                    // Because qbPurchaseLine is dynamic, this call is resolved at run time, and
                    // the IsTaxIncluded value must convert to string.
                    FormateTaxIncluded(priverioEntity, qbPurchaseLine.IsTaxIncluded, salesTaxCode, false);
                }
                else if (priverioEntity is SalesLineEntity)
                {
                    //Invalid Input on IsTaxable
                    dynamic qbSalesLine = qbEntity;
                    // For sales, only SalesItemLines is checked, and the first line's code is
                    // used.
                    if (qbSalesLine.SalesItemLines != null && qbSalesLine.SalesItemLines.Count > 0 && qbSalesLine.SalesItemLines[0] != null)
                    {
                        salesTaxCode = qbSalesLine.SalesItemLines[0].SalesTaxCode;
                    }
                    // Passing true lets a positive Tax value on the PRIVERIO line select
                    // "TaxExcluded" even when there is no tax code.
                    FormateTaxIncluded(priverioEntity, qbSalesLine.IsTaxIncluded, salesTaxCode, true);
                }
            }
            //Replace SalesTax Id for Taxable Boolean value in Canada
            if (QBService.QBSessionManager.Country == "CA")
            {
                // This runs after the tax-included step above. Without a lookup map, Canadian
                // sales lines keep their tax code.
                if (priverioEntity is SalesLineEntity && lookupMap != null)
                {
                    Dalteren.Mapping.SalesLineEntity salesLine = priverioEntity as Dalteren.Mapping.SalesLineEntity;
                    if (salesLine.SalesTaxCode != null)
                    {
                        Dictionary<string, object> taxCodeLookup = null;
                        // A missing "SalesTaxCode" table leaves taxCodeLookup null, and the line is
                        // left unchanged.
                        lookupMap.TryGetValue("SalesTaxCode", out taxCodeLookup);
                        // The table maps a tax-code string to an object that is expected to be a
                        // Dalteren.PRIVERIO.SalesTaxCode.
                        if (taxCodeLookup != null)
                        {
                            object taxCodeValue = null;
                            // The line's current SalesTaxCode is used as the lookup key. If the
                            // key is absent, taxCodeValue stays null and nothing is replaced.
                            taxCodeLookup.TryGetValue(salesLine.SalesTaxCode, out taxCodeValue);
                            if (taxCodeValue != null)
                            {
                                // If the found object is of another type, the as-cast gives null,
                                // and the ?. below then sets the line's SalesTaxCode to null
                                // instead of leaving it unchanged.
                                Dalteren.PRIVERIO.SalesTaxCode salesTaxCode = taxCodeValue as Dalteren.PRIVERIO.SalesTaxCode;
                                // After this, the line holds the IsTaxable value rather than a
                                // code, so a second pass over the same line would use that value
                                // as the lookup key.
                                salesLine.SalesTaxCode = salesTaxCode?.IsTaxable;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region FormateTaxIncluded
        /// <summary>
        /// Format the Tax included value based on if is sales or is purchase
        /// we do this because qbo expects 'TaxInclusive', 'TaxExcluded' or 'NotApplicable'
        /// while the source may use 'Yes'
        /// </summary>
        /// <param name="isTaxIncluded">
        /// Previous tax included property. Yes will be changed to TaxInclusive
        /// </param>
        /// <param name="salesTaxCode">
        /// In case the line has a sales tax, we convert tax included to TaxExcluded but if there is not sales tax we convert is to NotApplicable
        /// </param>
        /// <param name="isSales"> Indicate if we are working in a Sales Line </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void FormateTaxIncluded(PRIVERIOEntity priverioEntity, string isTaxIncluded, FieldRefEntity salesTaxCode, bool isSales)
        {
            // The entity is dynamic so that IsTaxIncluded and Tax can be set and read on any PRIVERIO
            // type. A type lacking either member throws at run time.
            dynamic entity = priverioEntity;
            // tax is filled only by the TryParse below and is used only in that test.
            float tax = 0;
            // The comparison is exact and case-sensitive: "yes", "YES" and null all fall through
            // to the other rules.
            if (isTaxIncluded == "Yes")
            {
                entity.IsTaxIncluded = "TaxInclusive";
            }
            else
            {
                // Tax is read only for sales lines, because && stops before it when isSales is
                // false. It is parsed as a float using the current culture. Example: Tax "1.50"
                // with isTaxIncluded "No" gives "TaxExcluded"; "0" or an unparsable value moves on
                // to the tax-code test.
                if (isSales && (float.TryParse(entity.Tax, out tax) && tax > 0))
                {
                    entity.IsTaxIncluded = "TaxExcluded";
                }
                else if (salesTaxCode != null)
                {
                    // Any non-null tax code counts here, whatever its content.
                    entity.IsTaxIncluded = "TaxExcluded";
                }
                else
                {
                    // Reached when the source value is not "Yes", there is no tax code and, for
                    // sales, no positive Tax. Example: a purchase whose QB entity has no expense
                    // or item lines ends here.
                    entity.IsTaxIncluded = "NotApplicable";
                }
            }
        }
        #endregion
    }
}
