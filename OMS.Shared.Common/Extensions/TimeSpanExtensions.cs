/*
 * Adds a time span to midnight of a fixed base day, so 26 hours gives the next day at 02:00; a
 * null span gives null.
 */
using System;

namespace OMS.Shared.Common.Extensions
{
	public static class TimeSpanExtensions
	{
		public static DateTime? ToDateTime(this TimeSpan? time)
		{
			if (!time.HasValue)
			{
				return null;
			}
			var date = new DateTime(1900, 01, 01);
			return date.Add(time.Value);
		}

		public static DateTime ToDateTime(this TimeSpan time)
		{
			var date = new DateTime(1900, 01, 01);
			return date.Add(time);
		}
	}
}
