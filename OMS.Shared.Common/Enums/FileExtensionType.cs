using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// File types an export is written as.
/// </summary>
public enum FileExtensionType
{
    [Description("Excel 97-2003")]
    Xls = 0,
    [Description("Excel")]
    Xlsx = 1,
    [Description("CSV")]
    Csv = 2,
}
