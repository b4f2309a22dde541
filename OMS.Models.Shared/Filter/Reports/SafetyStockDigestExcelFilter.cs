/*
 * Pairs safety stock digest settings with the coverage rows that go into an Excel file.
 */
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Settings;

namespace OMS.Models.Shared.Filter.Reports;

public class SafetyStockDigestExcelFilter
{
    public SafetyStockDigestSettingsDto Settings { get; set; }

    /// <summary>
    /// Starts as an empty list, so a digest with no rows has an empty list rather than null.
    /// </summary>
    public List<SafetyStockCoverageInfoDto> Items { get; set; } = new();
}
