/*
 * Holds one time tracking setting, the first day of the week, as a string that stays null until
 * set.
 */
namespace Dalteren.PRIVERIO
{
    public class TimeTrackingPreferences
    {
        string FirstDayOfWeekField;
        public string FirstDayOfWeek
        {
            get
            {
                return FirstDayOfWeekField;
            }
            set
            {
                this.FirstDayOfWeekField = value;
            }
        }
    }
}
