/*
 * Holds a class selection by list IDs or full names; the list constructor sets FullNames and
 * leaves ListIds null.
 */
using System.Collections.Generic;

namespace ExportService.Filters
{
    public class ClassFilter
    {
        public List<string> ListIds { get; set; }
        public List<string> FullNames { get; set; }
        public ClassFilter() { }

        public ClassFilter(List<string> fullNames)
        {
            FullNames = fullNames;
        }
    }
}
