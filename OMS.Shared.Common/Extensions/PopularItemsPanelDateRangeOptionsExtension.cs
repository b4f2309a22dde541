/*
 * Turns a date-range option into start and end dates based on the current UTC time. GetDateTo
 * derives its end from GetDateFrom, so an option with no start also gets no end.
 */
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Shared.Common.Extensions
{
	public static class PopularItemsPanelDateRangeOptionsExtension
	{
		public static DateTime? GetDateFrom(this PopularItemsPanelDateRangeOptions option)
		{
			switch (option)
			{
				case PopularItemsPanelDateRangeOptions.ThisMonth:
					return new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1);
				case PopularItemsPanelDateRangeOptions.Last3Months:
					// Keeps the current time of day, while the other cases start at midnight.
					return DateTime.UtcNow.AddMonths(-3);
				case PopularItemsPanelDateRangeOptions.ThisYear:
					return new DateTime(DateTime.UtcNow.Year, 1, 1);
				case PopularItemsPanelDateRangeOptions.LastYear:
					return new DateTime(DateTime.UtcNow.Year - 1, 1, 1);
				default:
					return null;
			}
		}

		public static DateTime? GetDateTo(this PopularItemsPanelDateRangeOptions option)
		{
			var from = option.GetDateFrom();
			if (from == null)
			{
				return null;
			}

			switch (option)
			{
				case PopularItemsPanelDateRangeOptions.ThisMonth:
					// The first of the month plus one month minus one day gives the last day at
					// midnight; for a 30-day month that is the 30th.
					return from.Value.AddMonths(1).AddDays(-1);
				case PopularItemsPanelDateRangeOptions.Last3Months:
					return DateTime.UtcNow;
				case PopularItemsPanelDateRangeOptions.ThisYear:
					return from.Value.AddYears(1).AddDays(-1);
				case PopularItemsPanelDateRangeOptions.LastYear:
					return from.Value.AddYears(1).AddDays(-1);
				default:
					return null;
			}
		}
	}
}
