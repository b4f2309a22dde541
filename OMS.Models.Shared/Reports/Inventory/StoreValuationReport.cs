using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.Inventory;

/// <summary>
/// A valuation line per named entry with quantity and values, plus totals for quantity, landed
/// value and asset value. TotalValue is stored as given and has no sum in the totals class.
/// </summary>
public class StoreValuationReportDto : NameDto
{
    public decimal InStockQty { get; set; }
    public decimal AssetValue { get; set; }
    public decimal LandedValue { get; set; }
    public decimal TotalValue { get; set; }
}

public class StoreValuationReportTotalsDto
{
    public decimal TotalInStockQty { get; set; }
    public decimal TotalLandedValue { get; set; }
    public decimal TotalAssetValue { get; set; }
}
