/*
 * Names an entity and a FilterType with value and key lists, all null until assigned.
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
