using System;

namespace OMS.Shared.Common;

/// <summary>
/// What a report opener is asked to do with the report.
/// </summary>
public enum ReportProcessType
{
    Design
}

/// <summary>
/// Application-wide hooks: OpenReport opens a report for an item id (null: no item) in the given
/// mode; it stays null until the application registers a report opener.
/// </summary>
public static class GlobalSetting
{
    public static Action<long?, ReportProcessType> OpenReport { get; set; }
}
