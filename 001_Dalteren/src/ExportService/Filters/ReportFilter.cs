#region Using Directives
#endregion

namespace ExportService.Filters
{
	/// <summary>
	/// Build Filter for Report
	/// </summary>
	public class ReportFilter : QBQueryFilter
	{
        /// <summary>
        /// Reporting period; read together with IsPeriodBetweenStartAndFromDate.
        /// </summary>
        public DateRangeFilter ReportPeriod { get; set; }

        public bool IsPeriodBetweenStartAndFromDate { get; set; }
    }
}
