/*
 * Converts reminder intervals to seconds: ToSeconds gives the length of one unit and
 * ToTotalSeconds multiplies that by an amount.
 */
namespace OMS.Models.Shared.Enums.UserTask
{
    public static class ReminderTimeUnitExtensions
    {
        public static decimal ToSeconds(this ReminderTimeUnit unit)
        {
            switch (unit)
            {
                case ReminderTimeUnit.Minutes: return 60;
                case ReminderTimeUnit.Hours: return 3600;
                case ReminderTimeUnit.Days: return 86400;
                case ReminderTimeUnit.Weeks: return 604800;
                // 30 × 86400 = 2592000, so months do not follow calendar month lengths.
                case ReminderTimeUnit.Months: return 2592000; // 30일 기준
                // An unlisted unit yields 0, which makes ToTotalSeconds return 0 for it as well.
                default: return 0;
            }
        }
      
        public static decimal ToTotalSeconds(this ReminderTimeUnit unit, decimal amount)
        {
            // Zero or negative amounts give 0; for example, 2.5 Hours gives 2.5 × 3600 = 9000.
            if (amount <= 0) return 0;
            return amount * unit.ToSeconds();
        }
    }
}
