/*
 * Holds the single-character code 'D' for the date field of non-investment accounts.
 */
using System;

namespace DalteRen.Qif.Transactions.Fields
{
    #region NonInvestmentAccountFields
    public static class NonInvestmentAccountFields
    {
        public const Char Date = 'D';
    } 	
    #endregion
}
