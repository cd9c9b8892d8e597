/*
 * Declares thirteen static lookup tables for this part of the partial class, each mapping a string
 * key to a pair of a string and an int. None is assigned here, so each stays null until it is
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace ExportService.Mapper
{
    public partial class QBOMapper
    {
        /// <summary>
        /// Being static, one copy of each table is shared by every QBOMapper instance rather than
        /// held per object.
        /// </summary>
        static Dictionary<string, Tuple<string, int>> s_incomeDict;
        static Dictionary<string, Tuple<string, int>> s_otherIncomeDict;


        static Dictionary<string, Tuple<string, int>> s_costOfGoodsSoldDict;
        static Dictionary<string, Tuple<string, int>> s_expensesDict;
        static Dictionary<string, Tuple<string, int>> s_otherExpensesDict;

        /// <summary>
        /// Keys are compared with the default ordinal, case-sensitive string comparer unless a
        /// dictionary is created with another comparer.
        /// </summary>
        static Dictionary<string, Tuple<string, int>> s_bankAccountsDict;
        static Dictionary<string, Tuple<string, int>> s_otherCurrentAssetsDict;
        static Dictionary<string, Tuple<string, int>> s_fixedAssetsDict;
        static Dictionary<string, Tuple<string, int>> s_otherAssetsDict;

        static Dictionary<string, Tuple<string, int>> s_otherCurrentLiabilitiesDict;
        static Dictionary<string, Tuple<string, int>> s_longTermLiabilitiesDict;
        static Dictionary<string, Tuple<string, int>> s_equityDict;
        static Dictionary<string, Tuple<string, int>> s_accountsPayableDict;
    }
}
