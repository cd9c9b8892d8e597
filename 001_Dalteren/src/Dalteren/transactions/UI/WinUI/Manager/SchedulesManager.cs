using System;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    public static class SchedulesManager
    {
        /// <summary>
        /// A daily run at 14:30 gives "0 30 14 * * ?", as ScheduleViewModel builds it for a daily
        /// export. Any other frequency gives an empty string.
        /// </summary>
        public static string GenerateCronExpression(string frequency, DateTime time)
        {
            if (frequency == Helpers.Constants.Frequency.DAILY)
            {
                return string.Format("0 {0} {1} * * ?", time.TimeOfDay.Minutes, time.TimeOfDay.Hours);
            }
            return string.Empty;
        }
    }
}
