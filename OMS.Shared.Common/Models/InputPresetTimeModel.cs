/*
 * Holds a date, an optional from-to time window, a preset day type and an optional day offset.
 */
using OMS.Shared.Common.Models.Enums;

namespace OMS.Shared.Common.Models
{
	public class InputPresetTimeModel
	{
		public DateTime Date { get; set; }

		public TimeSpan? PresetTimeFrom { get; set; }

		public TimeSpan? PresetTimeTo { get; set; }

		public PresetDayType PresetDayType { get; set; }

		public int? DaysOffset { get; set; }
	}
}
