using System;
using OMS.Shared.Common.Enums.BrandSettings;

namespace OMS.Shared.Common.Helpers
{
    public class CutOfDateHelper
    {
        /// <summary>
        /// Obtains nearest date on the cut of date it is applicable to PO Date as the point of reference. Powered by previously submitted PO if it is applicable.
        /// </summary>
        /// <param name="cutOfDate">Date time value on the cut of basis</param>
        /// <param name="intervalType">Frequency of the cut of cycle</param>
        /// <param name="interval">Amount of intervals if cycle has multiple instances</param>
        /// <param name="previousPoDate">Optional: PO Date or date/time when the previous purchase order has been submitted</param>
        /// <returns>Date and time of the next cut on a cycle</returns>
        /// <exception cref="ArgumentException">Unapplicable argument exception</exception>
        public static DateTime GetNextCutOfDate(DateTime cutOfDate, BrandSettingsCutOfIntervalType intervalType, int interval, DateTime? previousPoDate = null)
        {
            // An interval below 1 would never advance the date and the loop below would not end.
            if (interval < 1)
            {
                throw new ArgumentException();
            }

            // Without a previous PO the reference is now, and a cut-off falling today is kept;
            // with a previous PO the result must be strictly after its date.
            var strictlyGreater = previousPoDate == null;

            var tmpPoDate = previousPoDate ?? DateTime.Now;
            var result = cutOfDate.Date;
            var months = 0;
            // Steps forward from the cut-off date by whole intervals; only the date part is
            // compared, so the result keeps midnight time. An interval type with no case here
            // would never advance.
            while (strictlyGreater && result < tmpPoDate.Date || !strictlyGreater && result <= tmpPoDate.Date)
            {
                switch (intervalType)
                {
                    case BrandSettingsCutOfIntervalType.Day:
                        result = result.AddDays(interval);
                        break;
                    case BrandSettingsCutOfIntervalType.Week:
                        result = result.AddDays(7 * interval);
                        break;
                    case BrandSettingsCutOfIntervalType.Month:
                        months += interval;
                        result = cutOfDate.Date.AddMonths(months);
                        break;
                }
            }

            return result;
        }
    }
}
