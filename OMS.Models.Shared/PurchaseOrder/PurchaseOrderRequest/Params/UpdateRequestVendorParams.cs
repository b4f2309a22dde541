/*
 * Request that sets one vendor id, which may be null, on a list of purchase order requests.
 */
using System.ComponentModel.DataAnnotations;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest.Params;

public class UpdateRequestVendorParams
{
    public IList<long> RequestIds { get; set; }

    public long? VendorId { get; set; }
}
