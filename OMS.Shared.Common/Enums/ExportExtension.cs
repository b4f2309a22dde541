using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// File types a report can be exported as.
/// </summary>
public enum ExportExtension
{
    [Description("Excel")]
    Xlsx = 0,

    [Description("CSV")]
    Csv = 1,
}

public static class ExportExtensionExtensions
{
    /// <summary>
    /// The type's name as the user reads it (Excel, CSV).
    /// </summary>
    public static string GetDescription(this ExportExtension type) => type switch
    {
        ExportExtension.Csv => "CSV",
        _ => "Excel"
    };

    /// <summary>
    /// The file extension without its dot (xlsx, csv).
    /// </summary>
    public static string GetExtensionType(this ExportExtension type) => type switch
    {
        ExportExtension.Csv => "csv",
        _ => "xlsx"
    };
}
