/*
 * Ties a ship order item to its per-package quantity and total quantity.
 */
using Newtonsoft.Json;

namespace OMS.ECommerce.Models.EcommerceShippingSchedule;

public class ECommerceSendToPickPackageItemDto
{
    public ECommerceShipOrderItemDto Item { get; set; }

    public decimal? Qty { get; set; }

    public decimal? TotalQty { get; set; }

    /// <summary>
    /// Excluded from JSON output; unlike the quantities, it is not nullable.
    /// </summary>
    [JsonIgnore]
    public decimal TotalCBM { get; set; }
}
