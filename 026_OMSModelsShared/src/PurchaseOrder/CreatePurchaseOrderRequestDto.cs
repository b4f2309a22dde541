using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.PurchaseOrder;

/// <summary>
/// Request to create a purchase order, optionally split over several dates.
/// </summary>
public class CreatePurchaseOrderRequestDto
{
    public long? ItemId { get; set; }
    public decimal? Qty { get; set; }
    public long? WarehouseId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public DateTime? Date { get; set; }

    /// <summary>
    /// Each split suggests a quantity for its own date.
    /// </summary>
    public IList<SuggestQtySplitDatesModel> SplitDates { get; set; }
}

public class SuggestQtySplitDatesModel
{
    public decimal SuggestQty { get; set; }
    public DateTime Date { get; set; }
}
