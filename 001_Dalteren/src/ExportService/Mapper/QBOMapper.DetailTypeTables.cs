/*
 * Fills thirteen static lookup tables, one per account category such as income, expenses, bank
 * accounts, fixed assets, liabilities, equity and accounts payable, for the rest of the partial
 * QBOMapper class to read. Each table maps a numeric-looking string key to a pair of an account
 * name and an integer. All the data is built in one static constructor, so the tables exist before
 * any QBOMapper member runs and are shared by every caller. The same key can appear in several
 * tables with different meanings, so a lookup has to pick the category's table first and then use
 * the key.
 */
using CsvHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExportService.Mapper
{
    public partial class QBOMapper
    {
        /// <summary>
        /// The runtime calls this static constructor once, before the first static member access or
        /// the first instance is created, so a caller never sees a table that is still empty. Each
        /// collection initializer calls Add for every entry, and Add throws on a repeated key. A
        /// repeated key in any one table would make the type initializer fail, and QBOMapper could
        /// not be used. Keys use the default ordinal string comparison, so "0400" or " 400" would
        /// not match "400". The integer is stored as written and does not follow key order: in the
        /// income table, "4010" gives ("Charters", 1) and "400" gives ("Sales Income", 3).
        /// </summary>
        static QBOMapper()
        {
            // QBO Income Accounts
            s_incomeDict = new Dictionary<string, Tuple<string, int>>()
            {
                { "400",  new Tuple<string, int> ("Sales Income", 3) },
                { "490",  new Tuple<string, int> ("Revenue from Emerging Markets", 5 ) },
                { "100",  new Tuple<string, int> ("Investment Income/Loss", 4) },
                { "4010", new Tuple<string, int> ("Charters", 1)},
                { "4020", new Tuple<string, int> ("Scheduled Flights", 2) },
                { "50",  new Tuple<string, int> ("Fees", 6) },
                { "430",  new Tuple<string, int> ("Sponsor Revenue", 7) },
                { "4030", new Tuple<string, int> ("Sales", 8) },
                { "4040", new Tuple<string, int> ("Sales discounts", 9) },
                { "4060", new Tuple<string, int> ("Shipping and delivery income", 10) },
                { "404",  new Tuple<string, int> ("Fuel Taxes Rebated", 11) },
                { "900",  new Tuple<string, int> ("Inventory write up / Up scale", 12) },
                { "910",  new Tuple<string, int> ("Merchandise", 13) },
                { "920",  new Tuple<string, int> ("Orders and Claims", 14) }
            };

            // QBO Other Income Accounts
            s_otherIncomeDict = new Dictionary<string, Tuple<string, int>>()
            {
                { "98",    new Tuple<string, int> ("Realized BE FX gain (loss)", 4)},
                { "30813", new Tuple<string, int> ("Unrealized BE FX gain(loss)", 1) },
                { "990",   new Tuple<string, int> ("Previous Period Gain / Loss (Transactional)", 5)},
                { "840",  new Tuple<string, int> ("Interest Earned - IB Advance", 2) },
                { "800",  new Tuple<string, int> ("Interest Income", 3) },
                { "775",  new Tuple<string, int> ("Investment income/expenses", 6) },
                { "60",   new Tuple<string, int> ("Commissions Income", 7) },
                { "80",   new Tuple<string, int> ("Miscellaneous Income", 8) },
                { "70",   new Tuple<string, int> ("Rental Income", 9) },
                { "870",  new Tuple<string, int> ("Services and Fuels", 10) }
            };

            // QBO Cost of Goods Sold accounts
            s_costOfGoodsSoldDict = new Dictionary<string, Tuple<string, int>>()
            {
                { "735",  new Tuple<string, int> ("Advertising STC Offset", 2) },
                { "501",  new Tuple<string, int> ("Advertising Offsets", 3) },
                { "140",  new Tuple<string, int> ("Source Code Technology and Development", 5) },
                { "45",   new Tuple<string, int> ("Dues and Subscriptions", 4) },
                { "990",  new Tuple<string, int> ("Dues and Subscriptions", 1) },
                { "34",   new Tuple<string, int> ("Customs, duties and tariffs", 6) },
                { "415",  new Tuple<string, int> ("Inventory Overshort", 7) }
            };

            // QBO Expense Accounts
            s_expensesDict = new Dictionary<string, Tuple<string, int>>()
            {
                { "10",  new Tuple<string, int> ("Amortization Expense", 18) },
                { "200", new Tuple<string, int> ("Airport Charges", 19) },
                { "220", new Tuple<string, int> ("Catering", 20) },
                { "940", new Tuple<string, int> ("Amortization - Financing Fees", 6) },
                { "660", new Tuple<string, int> ("Operating Aircraft/Vehicle Lease", 21) },
                { "900", new Tuple<string, int> ("Trac Fuel (Company Cards)", 5) },
                { "50",  new Tuple<string, int> ("Bad Debt Expense", 7) },
                { "100", new Tuple<string, int> ("Bank Charges", 23) },
                { "110", new Tuple<string, int> ("Depreciation Expense", 24) },
                { "725", new Tuple<string, int> ("Commissions", 8) },
                { "770", new Tuple<string, int> ("Professional development", 9) },
                { "1",   new Tuple<string, int> ("Direct Placement Fees Expense", 10) },
                { "400", new Tuple<string, int> ("Tax establishment and annuals", 11) },
                { "690", new Tuple<string, int> ("Hangar maintenance", 14) },
                { "810", new Tuple<string, int> ("Tax returns and filings", 13) },
                { "730", new Tuple<string, int> ("Digital", 17) },
                { "844", new Tuple<string, int> ("Interest Earned - IB Advance", 12) },
                { "2",   new Tuple<string, int> ("General Expense", 1) },
                { "620", new Tuple<string, int> ("Staff crew and aircraft support", 16) },
                { "835", new Tuple<string, int> ("Traditional", 4) },
                { "420", new Tuple<string, int> ("Maintenance Reserve", 15) },
                { "30",  new Tuple<string, int> ("Entertainment, Meals", 25) },
                { "40",  new Tuple<string, int> ("Events", 26) },
                { "90",  new Tuple<string, int> ("Fines and Penalties", 28) },
                { "31",  new Tuple<string, int> ("De-icing", 29) },
                { "625", new Tuple<string, int> ("Ground Handling", 30) },
                { "240", new Tuple<string, int> ("Catering Barter Expense", 31) },
                { "800", new Tuple<string, int> ("Training Hours", 32) },
                { "680", new Tuple<string, int> ("Aircraft Insurance", 33) },
                { "370", new Tuple<string, int> ("Will Payable", 34) },
                { "300", new Tuple<string, int> ("Payroll Services", 35) },
                { "385", new Tuple<string, int> ("Insurance - D and O", 36) },
                { "30811",new Tuple<string, int> ("Insurance - Employee dental and vision", 37) },
                { "30810",new Tuple<string, int> ("Insurance - Employee health and benefits", 38) },
                { "9",   new Tuple<string, int> ("Referral fees", 40) },
                { "24",  new Tuple<string, int> ("Legal Costs", 41) },
                { "15",  new Tuple<string, int> ("Legal Fees and Retainers", 42) },
                { "520", new Tuple<string, int> ("Interest - Aircraft Mortgage", 43) },
                { "945", new Tuple<string, int> ("Financing Fees", 44) },
                { "34",  new Tuple<string, int> ("Customs, duties and tariffs", 45) },
                { "320", new Tuple<string, int> ("Advertising - Digital", 46) },
                { "335", new Tuple<string, int> ("Advertising - Traditional", 47) },
                { "45",  new Tuple<string, int> ("Dues and Subscriptions", 48) },
                { "271", new Tuple<string, int> ("Transport and Shipping - Inbound", 49) },
                { "735", new Tuple<string, int> ("Advertising Offset", 50) },
                { "115", new Tuple<string, int> ("Accumulated Depreciation", 51) },
                { "140", new Tuple<string, int> ("Source Code Technology and Development", 52) },
                { "12",  new Tuple<string, int> ("Accumulated Amortization", 53) },
                { "270", new Tuple<string, int> ("Transport and Shipping - Outbound",54) },
                { "501", new Tuple<string, int> ("Blocked Credit", 55) },
                { "333", new Tuple<string, int> ("Amortization - Goodwill", 56) }
            };

            // QBO Other Expense Accounts
            s_otherExpensesDict = new Dictionary<string, Tuple<string, int>>()
            {
                { "980", new Tuple<string, int> ("Bank Charges and Interest", 1) },
                { "775", new Tuple<string, int> ("Gain/Loss Property Sales", 2) },
                { "96",  new Tuple<string, int> ("Gain/(Loss) FX Realized", 3) },
                { "30814",new Tuple<string, int>("Inventory Write Down / Down Scale", 4) },
                { "60",  new Tuple<string, int> ("Donations", 5) },
                { "760", new Tuple<string, int> ("Depreciation - Flight Equipment - Disposed", 6) },
                { "35",  new Tuple<string, int> ("FAA Taxes", 7) },
                { "970", new Tuple<string, int> ("Finance Charges", 8) },
                { "140", new Tuple<string, int> ("Finance Source Code", 9) },
                { "10",  new Tuple<string, int> ("Financing Fees", 10) },
                { "990", new Tuple<string, int> ("Gain/Loss PY", 11) },
                { "447", new Tuple<string, int> ("Gain on y/e Adjustment to Transactional Currency", 12) },
                { "30811", new Tuple<string, int>("Insurance - Employee dental and vision", 14) },
                { "30810", new Tuple<string, int>("Insurance - Employee health and benefits", 15) },
                { "800", new Tuple<string, int> ("Office and General", 16) },
                { "50",  new Tuple<string, int> ("Payroll Expenses- Employee Gifts", 17) },
                { "900", new Tuple<string, int> ("Preferential Division/Anctl", 18) },
                { "720", new Tuple<string, int> ("Rental Income", 19) },
                { "770", new Tuple<string, int> ("Professional development", 20) },
                { "710", new Tuple<string, int> ("Share Option Expense", 21) },
                { "951", new Tuple<string, int> ("EIDL Principle Forgiven", 22) },
                { "950", new Tuple<string, int> ("EIDL Interest Forgiven", 23) },
                { "153", new Tuple<string, int> ("Retirement Expenses", 24) },
                { "225", new Tuple<string, int> ("Bonuses", 25) },
                { "840", new Tuple<string, int> ("NSF/Returned Checks", 26) },
                { "845", new Tuple<string, int> ("Discount and Rebate Expense", 27) },
                { "828", new Tuple<string, int> ("Taxes TX (Texas Commercial Activity Taxes)", 28) },
                { "826", new Tuple<string, int> ("Taxes - State Excise: MS", 29) },
                { "70",  new Tuple<string, int> ("Taxes - State Income: RI", 30) },
                { "829", new Tuple<string, int> ("Taxes - State Income: UT", 31) },
                { "83",  new Tuple<string, int> ("Accreditation Fee", 32) }
            };

            // QBO Cash at Bank accounts
            s_bankAccountsDict = new Dictionary<string, Tuple<string, int>>()
            {
                { "360", new Tuple<string, int> ("Undeposited Funds", 2) },
                { "25",  new Tuple<string, int> ("BE FX - Unrealized", 1) },
                { "995", new Tuple<string, int> ("Transfers Clearing (All TOBs)", 4) },
                { "355", new Tuple<string, int> ("Check Clearing (All TOBs)", 5) },
                { "860", new Tuple<string, int> ("Payroll Clearing Account", 3) },
                { "420", new Tuple<string, int> ("Payroll (List actual bank account)", 6) },
                { "60",  new Tuple<string, int> ("Swipper (List actual bank account)", 7) },
                { "100", new Tuple<string, int> ("Virtual Credit Card Clearing", 8) }
            };

            // QBO Other Current Assets Accounts
            s_otherCurrentAssetsDict = new Dictionary<string, Tuple<string, int>>()
            {
                { "750", new Tuple<string, int> ("Repair deposits", 7) },
                { "830", new Tuple<string, int> ("Security Deposit", 8) },
                { "10",  new Tuple<string, int> ("Accounts Receivable (A/R)", 9) },
                { "400", new Tuple<string, int> ("Payable to Northwind Holdings", 3) },
                { "701", new Tuple<string, int> ("Purchases Employee", 10) },
                { "30", new  Tuple<string, int> ("Merchants - Reserve", 11) },
                { "70", new  Tuple<string, int> ("Credit Cards / Stripe", 12) },
                { "110", new Tuple<string, int> ("Other Current Asset 5", 5) },
                { "805", new Tuple<string, int> ("Repairable Inventory", 13) },
                { "120", new Tuple<string, int> ("Other Current Asset 6", 6) },
                { "790", new Tuple<string, int> ("Parts Inventory", 14) },
                { "130", new Tuple<string, int> ("Other Current Asset 4", 4) },
                { "140", new Tuple<string, int> ("Other Current Asset 2", 2) },
                { "930", new Tuple<string, int> ("Investment in subsidiary companies", 15) },
                { "150", new Tuple<string, int> ("Other Current Asset 1", 1) },
                { "760", new Tuple<string, int> ("Notes Receivable", 16) },
                { "350", new Tuple<string, int> ("Discount to Charge Parties", 17) },
                { "885", new Tuple<string, int> ("Intangible Asset - Goodwill", 18) },
                { "245", new Tuple<string, int> ("Advances for Brokered Deals - Italy", 19) },
                { "900", new Tuple<string, int> ("Intangible Asset - Source Code Technology and Development", 20) },
                { "890", new Tuple<string, int> ("Financing Fees", 21) },
                { "886", new Tuple<string, int> ("Amortization of Goodwill", 22) },
                { "875", new Tuple<string, int> ("Accumulated amortization of Source Code", 23) },
                { "880", new Tuple<string, int> ("Amortization of Source Code", 24) },
                { "795", new Tuple<string, int> ("Intangible Asset - Acquisition - HLS Assets", 25) },
                { "595", new Tuple<string, int> ("Oil and All Lubricants", 26) },
                { "50",  new Tuple<string, int> ("Prepaid Expense", 27) }
            };

            // QBO Fixed Asset Accounts
            s_fixedAssetsDict = new Dictionary<string, Tuple<string, int>>()
            {
                { "865", new Tuple<string, int> ("Computer Hardware", 5) },
                { "860", new Tuple<string, int> ("Leasehold Improvements", 6) },
                { "720", new Tuple<string, int> ("Accum. Amort. - Leasehold Improvements", 4) },
                { "715", new Tuple<string, int> ("Amortization Leasehold Improvements", 7) },
                { "866", new Tuple<string, int> ("Computer Hardware", 8) },
                { "870", new Tuple<string, int> ("Equipment - Office", 9) },
                { "330", new Tuple<string, int> ("Equipment - Communications", 10) },
                { "730", new Tuple<string, int> ("Accum. Amort. - Furniture and Fixtures", 11) },
                { "735", new Tuple<string, int> ("Amortization - Furniture & Fixtures", 12) },
                { "740", new Tuple<string, int> ("Accum. Amort. - Equipment - Office", 13) },
                { "745", new Tuple<string, int> ("Amortization - Equipment", 14) },
                { "530", new Tuple<string, int> ("Accum. Amort. - Computer Hardware", 15) },
                { "110", new Tuple<string, int> ("Accumulated Depreciation", 3) },
                { "535", new Tuple<string, int> ("Amortization - Computer Hardware", 16) },
                { "75",  new Tuple<string, int> ("Software", 17) },
                { "835", new Tuple<string, int> ("Auto and Truck Autos", 18) },
                { "775", new Tuple<string, int> ("Accum. Deprec. - Vehicles (Auto/Truck)", 19) },
                { "100", new Tuple<string, int> ("Fixed Asset 1", 1) },
                { "200", new Tuple<string, int> ("Fixed Asset 2", 2) },
                { "770", new Tuple<string, int> ("Depreciation - Vehicles (Auto/Truck)", 20) },
                { "771", new Tuple<string, int> ("Accum. Amort. - Leasehold Improvements", 21) },
                { "950", new Tuple<string, int> ("Deposit - Aircraft AOA", 22) },
                { "955", new Tuple<string, int> ("Deposit - Aircraft Purchase", 23) },
                { "956", new Tuple<string, int> ("Deposit - Purchase Price", 24) },
                { "440", new Tuple<string, int> ("Aircraft", 25) },
                { "450", new Tuple<string, int> ("Aircraft Additions/Adjustments", 26) },
                { "470", new Tuple<string, int> ("Accum. Depr. - Aircraft", 27) }
            };

            // QBO Other Asset Accounts
            s_otherAssetsDict = new Dictionary<string, Tuple<string, int>>()
            {
                { "435", new Tuple<string, int> ("Cash Value-Life Insurance", 3) },
                { "120", new Tuple<string, int> ("Due from Affiliate", 4) },
                { "840", new Tuple<string, int> ("Utility Deposits", 5) },
                { "760", new Tuple<string, int> ("Notes Receivable", 6) },
                { "77",  new Tuple<string, int> ("Charter Deposits", 7) },
                { "420", new Tuple<string, int> ("Intellectual Property", 2) },
                { "410", new Tuple<string, int> ("Organization Costs", 1) },
                { "930", new Tuple<string, int> ("Investment in subsidiary companies", 8) },
                { "830", new Tuple<string, int> ("Security Deposit", 9) },
                { "885", new Tuple<string, int> ("Intangible Asset - Goodwill", 10) },
                { "430", new Tuple<string, int> ("Accumulated amortization of Intellectual Property", 11) },
                { "60",  new Tuple<string, int> ("Accumulated amortization of Negative Goodwill", 12) },
                { "425", new Tuple<string, int> ("Amortization of Intellectual Property", 13) },
                { "900", new Tuple<string, int> ("Intangible Asset - Source Code Technology and Development", 14) },
                { "886", new Tuple<string, int> ("Amortization of Goodwill", 15) },
                { "880", new Tuple<string, int> ("Amortization of Source Code", 16) },
                { "887", new Tuple<string, int> ("Inventory - CIP", 17) },
                { "875", new Tuple<string, int> ("Accumulated amortization of Source Code", 18) }
            };

            // QBO Other Current Liabilities Accounts
            s_otherCurrentLiabilitiesDict = new Dictionary<string, Tuple<string, int>>()
            {
                { "450", new Tuple<string, int> ("State Withholding Taxes Payable", 13) },
                { "390", new Tuple<string, int> ("State Unemployment Payable", 14) },
                { "280", new Tuple<string, int> ("Revolving line of credit", 15) },
                { "490", new Tuple<string, int> ("Suspense", 16) },
                { "335", new Tuple<string, int> ("Deposits from Customers", 7) },
                { "535", new Tuple<string, int> ("Employee Benefits Payable", 1) },
                { "325", new Tuple<string, int> ("Deferred Revenue - Discount", 2) },
                { "330", new Tuple<string, int> ("Deferred Revenue - Fuel", 3) },
                { "285", new Tuple<string, int> ("Income from Brokered Deal Advance", 4) },
                { "20",  new Tuple<string, int> ("Accounts Payable (A/P)", 8) },
                { "340", new Tuple<string, int> ("Deferred Referral fee", 5) },
                { "100", new Tuple<string, int> ("Other Current Liability 10", 10) },
                { "110", new Tuple<string, int> ("Other Current Liability 11", 11) },
                { "122", new Tuple<string, int> ("Credit Limit overdraft", 17) },
                { "370", new Tuple<string, int> ("Income from Known/Probable Return", 18) },
                { "405", new Tuple<string, int> ("Mortgage/Equipment Loan Payable", 19) },
                { "410", new Tuple<string, int> ("Notes Payable", 20) },
                { "371", new Tuple<string, int> ("Inventory Taxes Payable", 21) },
                { "510", new Tuple<string, int> ("Unemployment Taxes Payable", 22) },
                { "411", new Tuple<string, int> ("Notes Payable - EIDL", 23) },
                { "420", new Tuple<string, int> ("Notes Payable - PP3", 24) },
                { "7",   new Tuple<string, int> ("Accrued Liabilities", 25) },
                { "306", new Tuple<string, int> ("AMEX payable", 26) },
                { "74",  new Tuple<string, int> ("Credit Cards", 27) },
                { "502", new Tuple<string, int> ("Payroll Expenses- Wages", 28) },
                { "491", new Tuple<string, int> ("Sales and use tax", 29) },
                { "30",  new Tuple<string, int> ("Stripe-WR-CC", 30) },
                { "25",  new Tuple<string, int> ("Stripe-WR-ACH", 31) },
                { "630", new Tuple<string, int> ("Income from Broker Commission", 32) },
                { "391", new Tuple<string, int> ("Amounts due customers", 33) }
            };

            // QBO Long Term Liabilities Accounts
            s_longTermLiabilitiesDict = new Dictionary<string, Tuple<string, int>>()
            {
                { "104", new Tuple<string, int> ("Wells Fargo Aircraft Mortgage", 3) },
                { "130", new Tuple<string, int> ("Northwind Due / Loan", 1) },
                { "450", new Tuple<string, int> ("Payable for Aircraft", 2) },
                { "855", new Tuple<string, int> ("Revenue Collection Payable", 4) },
                { "850", new Tuple<string, int> ("Loans from Shareholders", 5) },
                { "600", new Tuple<string, int> ("Notes Payable - Long Term", 6) },
                { "425", new Tuple<string, int> ("Notes Payable - PP4", 7) },
                { "426", new Tuple<string, int> ("Notes Payable - PPP", 8) },
                { "910", new Tuple<string, int> ("Rental Agreement Payable", 9) },
                { "420", new Tuple<string, int> ("Others", 10) },
                { "535", new Tuple<string, int> ("Employee Benefits Payable", 11) },
                { "460", new Tuple<string, int> ("Accrued Loan interest", 12) },
                { "710", new Tuple<string, int> ("Aircraft Broker payables", 13) },
                { "115", new Tuple<string, int> ("Capital Lease Payable", 14) },
                { "650", new Tuple<string, int> ("Due to Parent", 15) },
                { "880", new Tuple<string, int> ("Deferred Revenue Non-Current", 16) },
                { "390", new Tuple<string, int> ("Payable to Contoso Partner", 17) },
                { "440", new Tuple<string, int> ("Notes Payable - EIDL", 18) },
                { "405", new Tuple<string, int> ("Mortgage/Equipment Loan Payable", 19) },
                { "395", new Tuple<string, int> ("Station mortgage", 20) }
            };

            // QBO Equity Accounts
            s_equityDict = new Dictionary<string, Tuple<string, int>>()
            {
                { "980",    new Tuple<string, int> ("Prior Quarter Income", 8) },
                { "981",    new Tuple<string, int> ("Prior Year Income", 9) },
                { "982",    new Tuple<string, int> ("Year-to-Date Income", 10) },
                { "388863", new Tuple<string, int> ("Common Stock", 1) },
                { "389174", new Tuple<string, int> ("Capital Stock", 2) },
                { "390559", new Tuple<string, int> ("Currency Adjustments", 13) },
                { "389128", new Tuple<string, int> ("Dividends Paid", 14) },
                { "389177", new Tuple<string, int> ("Dividend \"Savings\"", 15) },
                { "389183", new Tuple<string, int> ("Dividend Income paid from portion of Charter Exceeds (full taxable amount till paid)", 16) },
                { "405974", new Tuple<string, int> ("Non-controlling Interest - Beginning of the Year", 3) },
                { "38358",  new Tuple<string, int> ("Retained Earnings", 4) },
                { "404239", new Tuple<string, int> ("Net Loss / Income", 5) },
                { "998",    new Tuple<string, int> ("Noncontrolling Interest - Net Loss/Income", 6) },
                { "999",    new Tuple<string, int> ("Other Equity", 7) },
                { "389238", new Tuple<string, int> ("Treasury Stock - Common", 17) },
                { "389251", new Tuple<string, int> ("Treasury Stock - Preferred", 18) },
                { "389703", new Tuple<string, int> ("Additional Paid-in Capital", 19) },
                { "388870", new Tuple<string, int> ("Additional Pain-in Capital - Series A", 20) },
                { "390132", new Tuple<string, int> ("Additional Pain-in Capital - Series A - Additional Shares", 21) },
                { "388880", new Tuple<string, int> ("Additional Pain-in Capital - Series B", 22) },
                { "389178", new Tuple<string, int> ("Prior Acquired Paid-in Capital", 23) },
                { "389314", new Tuple<string, int> ("Deemed Contribution - Distributions to Prior Owner", 24) },
                { "38453",  new Tuple<string, int> ("Aircraft Revaluation ~ Increases", 25) },
                { "406762", new Tuple<string, int> ("Aircraft Revaluation ~ Impairment", 26) },
                { "389179", new Tuple<string, int> ("Partners' Capital Contributions", 27) },
                { "388869", new Tuple<string, int> ("Partners' Capital Distributions", 28) }
            };

            // QBO Accounts Payable Account
            s_accountsPayableDict = new Dictionary<string, Tuple<string, int>>()
            {
                { "120", new Tuple<string, int> ("Due to shareholders", 1) },
                { "895", new Tuple<string, int> ("Credit Card Clearing", 2) },
                { "30", new Tuple<string, int> ("Marketing & Advertising Accrual", 3) }
            };
        }
    }
}
