/*
 * Maps exported tax and account data onto the values written for QBO. FormateTaxIncluded sets a
 * PRIVERIO entity's TaxInclusive flag in place from an explicit flag, the entity's own tax rate
 * and a sales tax code. GetAccountDetailType and GetOnlineAccountType each translate a source
 * account type string by exact, case-sensitive match, and return an empty string for any type they
 * do not list.
 */
using System.Runtime.CompilerServices;

using Dalteren.PRIVERIO;
using Dalteren.Mapping;

namespace ExportService.Mapper
{
    public partial class QBOMapper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FormateTaxIncluded(Dalteren.Mapping.PRIVERIOEntity priverioEntity, string isTaxIncluded, Dalteren.PRIVERIO.FieldRefEntity salesTaxCode, bool isSales)
        {
            // Filled only when the sales branch is tested; otherwise it stays zero and is never
            // read.
            float taxRate = default(float);
            // Order matters: an explicit "Y" wins over any rate or tax code, so a sales row with
            // TaxRate "8.25" and isTaxIncluded "Y" still ends as "Y".
            if (isTaxIncluded == "Y")
            {
                priverioEntity.ExtensibleFields.TaxInclusive = "Y";
            }
            else if (isSales && float.TryParse(priverioEntity.ExtensibleFields.TaxRate, out taxRate) && taxRate > 0)
            {
                // For sales only, a TaxRate that parses with the current culture and is above zero
                // marks the amounts as exclusive; "0", negatives or unparsable text fall through
                // to the tax code check.
                priverioEntity.ExtensibleFields.TaxInclusive = "N";
            }
            else if (salesTaxCode != null)
            {
                // Any tax code reference, sales or not, means tax is added on top.
                priverioEntity.ExtensibleFields.TaxInclusive = "N";
            }
            else
            {
                // No flag, no positive sales rate and no tax code: amounts are treated as
                // tax-inclusive, which is also the result when isTaxIncluded is null.
                priverioEntity.ExtensibleFields.TaxInclusive = "Y";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetAccountDetailType(string accountType, string accountName)
        {
            // A null or empty name short-circuits before the type is checked, so even "Credit
            // Card" yields an empty string here.
            if (string.IsNullOrEmpty(accountName))
            {
                return string.Empty;
            }

            switch (accountType)
            {
                case "Income":
                    // Income and Credit Card return a fixed detail type without consulting
                    // GetDetailType.
                    return "OtherIncome";
                case "Other Income":
                    // Most types pass the account name, a type string and a per-type dictionary to
                    // GetDetailType, whose result is returned unchanged.
                    return GetDetailType(accountName, "Income", s_otherIncomeDict);
                case "Bank":
                    return GetDetailType(accountName, "Bank", s_bankAccountsDict);
                case "Credit Card":
                    return "CreditCard";
                case "COGS":
                    return GetDetailType(accountName, "CostOfGoodsSold", s_costOfGoodsSoldDict);
                case "Cost of Goods Sold":
                    return GetDetailType(accountName, "CostOfGoodsSold", s_costOfGoodsSoldDict);
                case "Other Expense":
                    return GetDetailType(accountName, "OtherExpense", s_otherExpensesDict);
                case "Fixed Asset":
                    return GetDetailType(accountName, "FixedAsset", s_fixedAssetsDict);
                case "Other Current Liability":
                    return GetDetailType(accountName, "OtherCurrentLiability", s_otherCurrentLiabilitiesDict);
                case "Expense":
                    return GetDetailType(accountName, "Expense", s_expensesDict);
                case "Other Current Asset":
                    return GetDetailType(accountName, "OtherCurrentAsset", s_otherCurrentAssetsDict);
                case "Other Asset":
                    return GetDetailType(accountName, "OtherAsset", s_otherAssetsDict);
                case "Equity":
                    return GetDetailType(accountName, "Equity", s_equityDict);
                case "Long Term Liability":
                    return GetDetailType(accountName, "LongTermLiability", s_longTermLiabilitiesDict);
                // Routed like "Other Income" here, while GetOnlineAccountType maps the same input
                // to "Other Expense".
                case "Otherr Income":
                    return GetDetailType(accountName, "Income", s_otherIncomeDict);
                default:
                    return string.Empty;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetOnlineAccountType(string accountType)
        {
            switch (accountType)
            {
                case "Income":
                    return "OtherIncome";
                case "Other Income":
                    // Apart from Income, Credit Card and "Otherr Income", the input is returned as
                    // it was given.
                    return "Other Income";
                case "Bank":
                    return "Bank";
                case "Credit Card":
                    return "CreditCard";
                case "COGS":
                    return "COGS";
                case "Cost of Goods Sold":
                    return "Cost of Goods Sold";
                case "Other Expense":
                    return "Other Expense";
                case "Fixed Asset":
                    return "Fixed Asset";
                case "Other Current Liability":
                    return "Other Current Liability";
                case "Expense":
                    return "Expense";
                case "Other Current Asset":
                    return "Other Current Asset";
                case "Other Asset":
                    return "Other Asset";
                case "Equity":
                    return "Equity";
                case "Long Term Liability":
                    return "Long Term Liability";
                case "Otherr Income":
                    return "Other Expense";
                default:
                    return string.Empty;
            }

        }
    }
}
