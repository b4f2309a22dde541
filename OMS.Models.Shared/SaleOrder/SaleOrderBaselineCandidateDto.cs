/*
 * Holds the fields of a sale order that may be chosen as a baseline: identity, customer,
 * warehouse, template flag, bucket, status, creator, sales representative and type.
 */
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderBaselineCandidateDto
{
    public long? Id { get; set; }
    public string Number { get; set; }
    public long? CustomerId { get; set; }
    public long? WarehouseId { get; set; }
    public bool RecurringTemplate { get; set; }
    public SaleOrderBucket Bucket { get; set; }
    public SaleOrderStatus Status { get; set; }
    public long? CreatedBy { get; set; }
    public long? SalesRepresentativeId { get; set; }
    public SaleOrderType SaleOrderType { get; set; }
}
