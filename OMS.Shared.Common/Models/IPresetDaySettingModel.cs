/*
 * Configurable preset day: its PresetDayType, display name, optional day offset and enabled flag.
 */
using OMS.Shared.Common.Models.Enums;

namespace OMS.Shared.Common.Models;

public interface IPresetDaySettingModel
{
    long? Id { get; set; }
    PresetDayType Type { get; set; }
    string DisplayName { get; set; }
    int? DaysOffset { get; set; }
    bool Enabled { get; set; }
}
