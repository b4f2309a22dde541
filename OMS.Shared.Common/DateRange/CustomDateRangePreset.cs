/*
 * Describes a named date range as day offsets from today, where a null offset leaves that end
 * open. DateRangePresetHelper turns it into a DateRange and matches ranges back to presets.
 */
namespace OMS.Shared.Common.DateRange
{
    public class CustomDateRangePreset
    {
        #region Properties

        public int? StartDaysFromNow { get; set; }
        public int? EndDaysFromNow { get; set; }
        public string PresetName { get; set; }

        #endregion Properties

        #region Constructors

        public CustomDateRangePreset(int? startDaysFromNow, int? endDaysFromNow, string presetName)
        {
            StartDaysFromNow = startDaysFromNow;
            EndDaysFromNow = endDaysFromNow;
            PresetName = presetName;
        }

        #endregion Constructors
    }
}
