/*
 * Names sixteen account kinds in alphabetical order, numbered 0 to 15 (AccountsPayable 0,
 * OtherIncome 15), so inserting a member shifts every later number.
 */
namespace Dalteren.PRIVERIO
{
    public enum AccountEnumType
    {
        AccountsPayable,
        AccountsReceivable,
        Bank,
        CostOfGoodsSold,
        CreditCard,
        Equity,
        Expense,
        FixedAsset,
        Income,
        LongTermLiability,
        NonPosting,
        OtherAsset,
        OtherCurrentAsset,
        OtherCurrentLiability,
        OtherExpense,
        OtherIncome
    }
}
