/*
 * Maps currency names written in free text, some in Polish, to short currency codes through one
 * static lookup table that the static constructor fills before either method first runs.
 * GetCurrencyCode returns null when the input matches nothing, while GetCurrencyCodeOrCurrency
 * returns the input itself, so callers choose between detecting unknown currencies and passing
 * them through.
 */
using Dalteren.Common;
using System.Collections.Generic;
using System.Linq;
namespace Dalteren.Common
{
public class CurrencyMapService : IBaseService
{
	/// <summary>
	/// Keys are matched with the default string comparer, so lookups are exact and case-sensitive:
	/// "Pounds" maps to "GBP" but "pounds" matches nothing.
	/// </summary>
	private static Dictionary<string, string> currencyMap;
	public static string GetCurrencyCode(string currency)
	{
		// A null or empty input skips both checks and yields null; a key hit such as "Pounds
		// Sterling" returns "GBP".
		if (!string.IsNullOrEmpty(currency) && currencyMap.ContainsKey(currency))
		{
			return currencyMap[currency];
		}
		// When the input is only a value, such as "AUD", it is already a known code and is
		// returned as it is.
		if (!string.IsNullOrEmpty(currency) && currencyMap.ContainsValue(currency))
		{
			return currency;
		}
		// Any input that is neither a key nor a mapped value, such as "pounds", ends here.
		return null;
	}
	/// <summary>
	/// Only keys are checked; a code that is just a value, such as "AUD", falls through and is
	/// returned unchanged, giving the same result as GetCurrencyCode.
	/// </summary>
	public static string GetCurrencyCodeOrCurrency(string currency)
	{
		if (!string.IsNullOrEmpty(currency) && currencyMap.Keys.Contains(currency))
		{
			return currencyMap[currency];
		}
		// Null, empty and unknown inputs come back as they were passed in, so "pounds" returns
		// "pounds".
		return (currency);
	}
	static CurrencyMapService()
	{
		// Every key must be unique: a repeated key makes Add throw during type initialization, and
		// the whole class then fails on first use.
		currencyMap = new Dictionary<string, string>
		{
			{
				"Dollars",
				"USD"
			},
			{
				"EUR",
				"EUR"
			},
			{
				"USD",
				"USD"
			},
			{
				"CAD",
				"CAD"
			},
			{
				"GBP",
				"GBP"
			},
			{
				"Euros",
				"EUR"
			},
			{
				"Pounds",
				"GBP"
			},
			{
				"Pounds Sterling",
				"GBP"
			},
			{
				"Aus Dollar",
				"AUD"
			},
			{
				"NZ Dollar",
				"NZD"
			},
			{
				"Australian Dollar",
				"AUD"
			},
			{
				"New Zealand Dollar",
				"NZD"
			},
			{
				"Canadian Dollars",
				"CAD"
			},
			{
				"Canadian Dollar",
				"CAD"
			},
			{
				"United States Dollar",
				"USD"
			},
			{
				"Swiss Franc",
				"CHF"
			},
			{
				"Franc",
				"CHF"
			},
			{
				"Swiss Francs",
				"CHF"
			},
			{
				"Swiss Franken",
				"CHF"
			},
			{
				"Szwajcarski Frank",
				"CHF"
			},
			{
				"Szwajcarskich Franków",
				"CHF"
			},
			{
				"Euro",
				"EUR"
			},
			{
				"japoński jen",
				"JYP"
			},
			{
				"US dollar",
				"USD"
			},
			{
				"Argentine Peso",
				"ARP"
			},
			{
				"Argentine Pesos",
				"ARP"
			},
			{
				"Argentinian Pesos",
				"ARP"
			},
			{
				"Brazilian Real",
				"BRR"
			},
			{
				"Chilean Pesos",
				"CLP"
			},
			{
				"Colombian Peso",
				"COP"
			},
			{
				"Croatian Kuna",
				"HRK"
			},
			{
				"Czech Koruna",
				"CZK"
			},
			{
				"Danish Kroner",
				"DKK"
			},
			{
				"Kroner",
				"DKK"
			},
			{
				"Danish Krone",
				"DKK"
			},
			{
				"Krone",
				"DKK"
			},
			{
				"duński korona",
				"DKK"
			},
			{
				"Estonian Kroon",
				"EEK"
			},
			{
				"Hong Kong Dollars",
				"HKD"
			},
			{
				"HK\\$",
				"HKD"
			},
			{
				"Hungarian Forint",
				"HUF"
			},
			{
				"Indian Rupees",
				"INR"
			},
			{
				"Rupees",
				"INR"
			},
			{
				"Rupee",
				"INR"
			},
			{
				"IDR",
				"IDR"
			},
			{
				"Japanese Yen",
				"JPY"
			},
			{
				"Latvian Lat",
				"LVL"
			},
			{
				"Lithuanian Litas",
				"LTL"
			},
			{
				"Mexican Peso",
				"MXP"
			},
			{
				"Pesos",
				"MXP"
			},
			{
				"Norske Kroner",
				"NOK"
			},
			{
				"NOK",
				"NOK"
			},
			{
				"New Turkish lira",
				"NTR"
			},
			{
				"Lei",
				"RON"
			},
			{
				"Polish Zloty",
				"PLN"
			},
			{
				"PLN",
				"PLN"
			},
			{
				"Polskich Złotych",
				"PLN"
			},
			{
				"Polish złoty",
				"PLN"
			},
			{
				"Slovakian Koruna",
				"SKK"
			},
			{
				"Swedish Kronor",
				"SEK"
			},
			{
				"Singapore Dollars",
				"SGD"
			},
			{
				"Singapore Dollar",
				"SGD"
			},
			{
				"New Singapore Dollar",
				"SGD"
			},
			{
				"South Korean Won",
				"KRW"
			},
			{
				"Won",
				"KRW"
			},
			{
				"Swedish Krona",
				"SEK"
			},
			{
				"Slovenian Tolars",
				"SIT"
			},
			{
				"South African Rand",
				"ZAR"
			},
			{
				"Taiwan Dollars",
				"TWD"
			},
			{
				"Taiwan Dollar",
				"TWD"
			},
			{
				"Turkish Lira",
				"TRY"
			},
			{
				"Venezuelan Bolivar",
				"VEB"
			},
			{
				"Venezuelan Bolivars",
				"VEB"
			}
		};
	}
}
}
