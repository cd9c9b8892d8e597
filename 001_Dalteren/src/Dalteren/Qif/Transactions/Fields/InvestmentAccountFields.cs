/*
 * Holds the field codes for investment account lines.
 */
using System;

namespace DalteRen.Qif.Transactions.Fields
{
    #region InvestmentAccountFields
    public static class InvestmentAccountFields
    {
        public const Char Date = 'D';
        /// <summary>
        /// 'N' stands for Action here, although AccountInformationFields uses 'N' for Name, so a
        /// code must be read against its section.
        /// </summary>
        public const Char Action = 'N';
        public const Char Security = 'Y';
    } 	
    #endregion
}
