/*
 * Looks up help text by key in a properties dictionary that is loaded once. GetToolTip builds the
 * key as entity plus "." plus field, while GetValue takes the key as given. A missing key yields
 * an empty string.
 */
namespace Dalteren.transactions.UI.WinUI.Manager
{
    using System.Collections.Generic;

    using System.Runtime.CompilerServices;
    using Dalteren.Common;

    public class WikiManager
    {
        #region Fields

        /// <summary>
        /// The static initializer reads the file once, and both lookups share the result.
        /// </summary>
        private static IDictionary<string, string> dictionary = PropertyUtil.ReadDictionaryFile(".Wiki.properties");
        #endregion

        #region Properties

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetToolTip(string entity, string fld)
        {
            // For example, entity "Invoice" and fld "Date" give the key "Invoice.Date".
            string key = entity + "." + fld;
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key];
            }
            // An empty string instead of null lets callers use the result directly.
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetValue(string key)
        {
            string value = string.Empty;
            if (dictionary.ContainsKey(key))
            {
                value = dictionary[key];
            }
            return value;
        }
        #endregion
    }
}
