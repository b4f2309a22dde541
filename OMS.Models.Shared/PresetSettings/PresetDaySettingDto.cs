/*
 * Preset day option that exposes IPresetDaySettingModel: a preset type, a display name, an
 * optional day offset and an enabled flag.
 */
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Models.Shared.PresetSettings;

public class PresetDaySettingDto : BaseDto, IPresetDaySettingModel
{
    public PresetDayType Type { get; set; }

    public string DisplayName { get; set; }

    public int? DaysOffset { get; set; }

    public bool Enabled { get; set; }

    /// <summary>
    /// Returns DisplayName without change, so it is null if no name was set.
    /// </summary>
    public override string ToString()
    {
        return this.DisplayName;
    }
}
