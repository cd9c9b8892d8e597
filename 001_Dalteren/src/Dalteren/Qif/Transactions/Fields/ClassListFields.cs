/*
 * Holds the single-character code 'D' for the class list description field.
 */
using System;

namespace DalteRen.Qif.Transactions.Fields
{
    #region ClassListFields
    public static class ClassListFields
    {
        public const Char Description = 'D';
    } 	
    #endregion
}
