/*
 * Holds the vendor and order ids used to build a new merged order.
 */
namespace OMS.Models.Shared.PurchaseOrder;

public class GetNewMergedOrderModel
{
    public long? VendorId { get; set; }
    public IList<long> OrderIds { get; set; }
}
