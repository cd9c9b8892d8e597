/*
 * Holds a from and a to date exactly as given, with no order check; the parameterless constructor
 * leaves both at DateTime.MinValue.
 */
using System;

namespace ExportService.Filters
{
    public class DateRangeFilter
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public DateRangeFilter() { }

        public DateRangeFilter(DateTime fromDate, DateTime toDate)
        {
            FromDate = fromDate;
            ToDate = toDate;
        }
    }
}
