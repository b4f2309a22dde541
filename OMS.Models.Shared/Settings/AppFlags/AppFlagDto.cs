using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Settings;

/// <summary>
/// One application flag: its key and its list of settings.
/// </summary>
public class AppFlagDto
{
    public AppFlagKey Key { get; set; }

    public List<AppFlagSettingDto> Settings { get; set; } = new();
}

/// <summary>
/// One setting of an application flag.
/// </summary>
public class AppFlagSettingDto
{
    public AppFlagSettingValueDto Settings { get; set; }
}

/// <summary>
/// The value of an application flag setting; Text is e.g. a cut text of the brand generator.
/// </summary>
public class AppFlagSettingValueDto
{
    public string Text { get; set; }
}
