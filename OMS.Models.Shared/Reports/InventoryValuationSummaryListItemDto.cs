/*
 * Summary row per item: stock on hand, average costs and sales price, asset and retail values with
 * their share of totals, gross margin and landed cost.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports;

public class InventoryValuationSummaryListItemDto : NameDto
{
    public string? Description { get; set; }
    public decimal InStock { get; set; }
    public string? Uom { get; set; }

    public decimal? AvgCogs { get; set; }

    public decimal? AvgUnitCost { get; set; }

    public decimal AssetValue { get; set; }

    /// <summary>
    /// The percent fields are nullable, so a row can leave them unset.
    /// </summary>
    public decimal? PercentOfTotalAsset { get; set; }

    public decimal? AvgSalesPrice { get; set; }

    public decimal RetailValue { get; set; }

    public decimal? PercentOfTotalRetail { get; set; }

    public decimal GrossMargin { get; set; }

    public decimal GrossMarginPercent { get; set; }

    public decimal? LandedCost { get; set; }

    /// <summary>
    /// Lets a total row travel in the same list as the item rows.
    /// </summary>
    public bool IsTotal { get; set; }
}
