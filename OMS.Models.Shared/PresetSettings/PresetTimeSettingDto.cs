/*
 * Named preset time window with optional start and end times, a flag that turns off the range, and
 * a deleted flag.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.PresetSettings;

public class PresetTimeSettingDto : BaseDto
{
    public string DisplayName { get; set; }

    public DateTime? PresetTimeFrom { get; set; }

    public DateTime? PresetTimeTo { get; set; }

    public bool NotUseRange { get; set; }

    public bool Deleted { get; set; }

    /// <summary>
    /// Returns DisplayName as stored, which may be null.
    /// </summary>
    public override string ToString()
    {
        return DisplayName;
    }
}
