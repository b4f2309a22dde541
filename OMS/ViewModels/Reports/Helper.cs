using System;

namespace OMS.ViewModels.Reports;

/// <summary>
/// Small helpers the report screens share.
/// </summary>
public static class Helper
{
    /// <summary>
    /// The local time used to stamp export file names.
    /// </summary>
    public static DateTime GetNow() => DateTime.Now;
}
