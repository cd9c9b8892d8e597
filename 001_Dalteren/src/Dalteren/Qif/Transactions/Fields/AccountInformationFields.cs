/*
 * Holds the single-character codes for the name and description fields of account information.
 */
using System;

namespace DalteRen.Qif.Transactions.Fields
{
    #region AccountInformationFields
    public static class AccountInformationFields
    {
        public const Char Name = 'N';
        public const Char Description = 'D';
    } 	
    #endregion
}
