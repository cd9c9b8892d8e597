/*
 * Holds a from and to date pair; nothing here checks that FromDate comes before ToDate.
 */
using System;

namespace ExportService.Filters
{
    public class DateRangeFilter
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        /// <summary>
        /// Both dates stay at DateTime.MinValue here.
        /// </summary>
        public DateRangeFilter()
        {
        }

        public DateRangeFilter(DateTime fromDate, DateTime toDate)
        {
            FromDate = fromDate;
            ToDate = toDate;
        }
    }
}
