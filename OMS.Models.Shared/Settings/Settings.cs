using System.Collections.Generic;

namespace OMS.Models.Shared.Settings;

/// <summary>
/// Application settings held in the container; AppFlags are the application flags, each one
/// found by its key.
/// </summary>
public class Settings
{
    public List<AppFlagDto> AppFlags { get; set; } = new();
}
