/*
 * Holds a currency selection by list IDs or full names; the list constructor sets FullNames and
 * leaves ListIds null.
 */
using System.Collections.Generic;

namespace ExportService.Filters
{
    public class CurrencyFilter
    {
        public List<string> ListIds { get; set; }
        public List<string> FullNames { get; set; }

        public CurrencyFilter() { }

        public CurrencyFilter(List<string> fullNames)
        {
            FullNames = fullNames;
        }

    }
}
