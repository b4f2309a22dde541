/*
 * Describes when an inventory count repeats, by repeat kind, run time, day interval, start date,
 * run weekday or month day, active weekdays and skipped dates; a second class pairs a skipped date
 * with its reason.
 */
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Shared.Common.Models.InventoryCount
{
	public class InventoryCountScheduleDefinition
	{
		/// <summary>
		/// Both lists start empty rather than null.
		/// </summary>
		public InventoryCountScheduleDefinition()
		{
			this.ActiveWeekdays = new List<DayOfWeek>();
			this.SkippedDates = new List<DateTime>();
		}

		public InventoryCountScheduleRepeat Repeat { get; set; }

		public TimeSpan? RunTime { get; set; }

		public int? ActiveDayInterval { get; set; }

		public DateTime? StartDate { get; set; }

		public DayOfWeek? RunDayOfWeek { get; set; }

		public int? RunDayOfMonth { get; set; }

		public IList<DayOfWeek> ActiveWeekdays { get; set; }

		public IList<DateTime> SkippedDates { get; set; }
	}

	public class InventoryCountScheduleSkip
	{
		public DateTime Date { get; set; }

		public InventoryCountScheduleSkipReason Reason { get; set; }
	}
}
