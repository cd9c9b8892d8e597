/*
 * Holds class selection criteria as two string lists, one of list IDs and one of full names.
 */
using System.Collections.Generic;

namespace ExportService.Filters
{
    public class ClassFilter
    {
        public List<string> ListIds { get; set; }
        public List<string> FullNames { get; set; }

        public ClassFilter()
        {
        }

        /// <summary>
        /// Sets only FullNames, so ListIds stays null.
        /// </summary>
        public ClassFilter(List<string> fullNames)
        {
            FullNames = fullNames;
        }
    }
}
