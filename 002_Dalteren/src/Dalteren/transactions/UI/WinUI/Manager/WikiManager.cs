/*
 * Looks up help texts from a dictionary read once from wiki.txt, by an "entity.field" key or a raw
 * key, and returns an empty string when there is no entry.
 */
using Dalteren.Common;
using System.Collections.Generic;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    public class WikiManager
    {
        /// <summary>
        /// Loaded when the type is first used, and shared by both lookups.
        /// </summary>
        private static IDictionary<string, string> dictionary = PropertyUtil.ReadDictionaryFile("wiki.txt");

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetToolTip(string entity,string fld)
        {
            // For example, ("Invoice", "Date") gives the key "Invoice.Date".
            string key = entity + "." + fld;
            if (dictionary.ContainsKey(key))
                return dictionary[key];
            return "";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetValue(string key)
        {
            string Value = string.Empty;
            if (dictionary.ContainsKey(key))
                Value= dictionary[key];
            return Value;
        }
    }
}
