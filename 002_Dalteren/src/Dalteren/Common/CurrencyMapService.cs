/*
 * Normalizes free-form currency text, such as symbols, names or abbreviations, into three-letter
 * currency codes by exact lookup in one static table. GetCurrencyCode returns null for anything it
 * cannot resolve, while GetCurrencyCodeOrCurrency passes unmatched text through unchanged. The
 * table is built when the class is first used and is only read afterwards, so the instance
 * lifecycle methods have nothing to set up or release.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dalteren.Common
{
    public class CurrencyMapService : IBaseService
    {
        /// <summary>
        /// Keys use the default case-sensitive ordinal comparer, so each casing must be listed on
        /// its own: "EUR" and "eur" are both entries, while "Eur" matches nothing. Many keys share
        /// one code. A repeated key in this initializer would throw when the type is first
        /// initialized, making every method unusable.
        /// </summary>
        private static Dictionary<string, string> currencyMap = new Dictionary<string, string>()
        {
            { "W", "USD" },
            { "w", "USD" },
            { "dollar(us)", "USD" },
            { "usd", "USD" },
            { "EUR", "EUR" },
            { "€", "EUR" },
            { "euro", "EUR" },
            { "eur", "EUR" },
            { "u", "EUR" },
            { "zl", "PLN" },
            { "ł", "PLN" },
            { "$C", "CAD" },
            { "$c", "CAD" },
            { "C", "CAD" },
            { "c", "CAD" },
            { "dollar(can)", "CAD" },
            { "cad", "CAD" },
            { "CHF", "CHF" },
            { "F", "CHF" },
            { "f", "CHF" },
            { "EG", "EGP" },
            { "eg", "EGP" },
            { "£", "GBP" },
            { "psg", "GBP" },
            { "pounds", "GBP" },
            { "hkd", "HKD" },
            { "JPY", "JPY" },
            { "yen", "JPY" },
            { "j", "JPY" },
            { "inr", "INR" },
            { "rp.", "INR" },
            { "MXN", "MXN" },
            { "mxn", "MXN" },
            { "dollar(austr)", "AUD" },
            { "AUD", "AUD" },
            { "RUB", "RUB" },
            { "TL", "TRY" },
            { "tl", "TRY" },
            { "try", "TRY" },
            { "₺", "TRY" },
            { "kz+", "KZT" },
            { "Ksh", "KES" },
            { "ksh", "KES" },
            { "din", "SAR" },
            { "dinar", "SAR" },
            { "zmw", "ZMW" },
            { "dirham", "AED" },
            { "aed", "AED" },
            { "zar", "ZAR" },
            { "brl", "BRL" },
            { "nzd", "NZD" },
            { "signe", "SEK" },
            { "norwegian krone", "NOK" },
            { "NT$", "TWD" },
            { "TRY", "TRY" },
            { "ils", "ILS" },
            { "rmb", "CNY" },
            { "cny", "CNY" },
            { "myr", "MYR" },
            { "czk", "CZK" },
            { "dkk", "DKK" },
            { "thb", "THB" },
            { "Afs", "AFN" },
            { "Raj", "PKR" },
            { "raj", "PKR" },
            { "din.", "RSD" },
            { "₩", "KRW" },
            { "krw", "KRW" },
            { "nokkr", "ISK" },
            { "Rs", "LKR" },
            { "Ft", "HUF" },
            { "ft", "HUF" },
            { "PHP", "PHP" },
            { "ក", "KHR" },
            { "e.baht", "EBD" },
            { "szł", "PLN" },
            { ".mn", "MNT" },
            { "RON", "RON" },
            { "RM", "MYR" },
            { "ar", "ARS" },
            { "Mex$", "MXN" },
            { "mex grητ", "MXN" },
            { "s/", "PEN" },
            { "сом", "KGS" },
            { "군원", "KRW" },
            { "lei", "BGN" },
            { "leʉ", "RON" },
            { "р", "KZT" },
            { "fausTedt", "EUR" },
            { "Sfr", "CHF" },
            { "Lei", "MDL" },
            { "hrk", "HRK" },
            { "din,", "SAR" },
            { "مكةالمكرمة", "SAR" },
            { "M", "EUR" },
            { "ps", "EGP" },
            { "COP", "COP" },
            { "CLP", "CLP" },
            { "CZK", "CZK" },
            { "dt", "USD" },
            { "دينار", "SAR" },
            { "wmk", "HKD" },
            { "Kč", "CZK" },
            { "ʊ.ETB", "ETB" },
            { "s$", "SGD" },
            { "cjfv\\vΓʌ1(Χʆ", "QAR" },
            { "P", "MOP" },
            { "dim", "HUF" },
            { "GEL", "GEL" }
        };

        /// <summary>
        /// Returns the code for a known symbol, name or abbreviation. If the input is instead a
        /// code that appears as a value, it returns that code. Null, empty or unmatched input
        /// gives null.
        /// </summary>
        public static string GetCurrencyCode(string currency)
        {
            // Key lookup runs first, so input that is both a key and a value, such as "EUR",
            // returns its mapped value. The value check scans every entry. Traces: "usd" gives
            // "USD" by key; "USD" is not a key but is a value, so it returns "USD"; "xyz" gives
            // null.
            if (!string.IsNullOrEmpty(currency) && currencyMap.ContainsKey(currency))
                return currencyMap[currency];
            else if (!string.IsNullOrEmpty(currency) && currencyMap.ContainsValue(currency))
                return currency;
            else return null;
        }
        /// <summary>
        /// Resolves known keys and otherwise hands the input back, so the result is null only when
        /// the input was null.
        /// </summary>
        public static string GetCurrencyCodeOrCurrency(string currency)
        {
            // There is no value check: "€" gives "EUR", while "xyz" or an already-normalized "USD"
            // comes back as given. Null or empty input skips the lookup and returns that same null
            // or empty string.
            if (!string.IsNullOrEmpty(currency) && currencyMap.Keys.Contains(currency))
                return currencyMap[currency];
            else return currency;
        }

        /// <summary>
        /// Close, Shutdown and Start have empty bodies, because the static map needs no
        /// per-instance setup or teardown and calling them in any order has no effect.
        /// </summary>
        public void Close()
        {
        }

        public void Shutdown()
        {
        }

        public void Start()
        {
        }
    }
}
