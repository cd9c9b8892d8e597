/*
 * Holds an account selection by list IDs or full names; the list constructor sets FullNames and
 * leaves ListIds null.
 */
using System.Collections.Generic;

namespace ExportService.Filters
{
    public class AccountFilter
    {
        public List<string> ListIds { get; set; }
        public List<string> FullNames { get; set; }

        public AccountFilter() { }

        public AccountFilter(List<string> fullNames)
        {
            FullNames = fullNames;
        }
    }
}
