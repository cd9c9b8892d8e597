/*
 * Pairs two unchecked strings, From and To, as one range.
 */
#region Using Directives
#endregion

namespace ExportService.Filters
{
    public class RefRangeFilter
    {
        public string From { get; set; }

        public string To { get; set; }
    }
}
