/*
 * Describes one filter by entity name and FilterType, with separate lists of values and keys that
 * start null.
 */
using System.Collections.Generic;

namespace ExportService.Filters
{
    public class FilterEntity
    {
        public string Entity { get; set; }
        public FilterType FilterType { get; set; }
        public List<string> FilterValues { get; set; }
        public List<string> FilterKeys { get; set; }
    }
}
