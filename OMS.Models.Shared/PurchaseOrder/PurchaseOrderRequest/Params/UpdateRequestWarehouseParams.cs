/*
 * Request that sets one warehouse id, which may be null, on a list of purchase order requests.
 */
using System.ComponentModel.DataAnnotations;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest.Params;

public class UpdateRequestWarehouseParams
{
    public IList<long> RequestIds { get; set; }

    public long? WarehouseId { get; set; }
}
