/*
 * Holds one customer-item row: the customer and item as names with nullable ids, a custom
 * description, a price level, the custom price as text with a separate nullable MappedPrice, an
 * optional discount, and the row's error state. PriceLevel is not nullable, so an unset row reads
 * as the enum's zero value.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ExcelModels;

public class CustomerItemsExcelInfo
{
    public string CustomerName { get; set; }

    public long? CustomerId { get; set; }

    public string Item { get; set; }

    public long? ItemId { get; set; }

    public string CustomDescription { get; set; }

    public PriceLevelType PriceLevel { get; set; }

    public string CustomPrice { get; set; }

    public decimal? MappedPrice { get; set; }

    public decimal? Discount { get; set; }

    public bool Error { get; set; }

    public string ErrorReason { get; set; }
}
