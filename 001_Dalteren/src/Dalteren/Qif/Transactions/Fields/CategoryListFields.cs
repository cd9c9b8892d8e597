/*
 * Holds the single-character code 'D' for the category list description field.
 */
using System;

namespace DalteRen.Qif.Transactions.Fields
{
    #region CategoryListFields
    public static class CategoryListFields
    {
        public const Char Description = 'D';

    }
    #endregion	
}
