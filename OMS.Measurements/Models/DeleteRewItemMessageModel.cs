/*
 * Immutable message pairing a sale order item id with a tag.
 */
namespace OMS.Measurements.Models;

public class DeleteRewItemMessageModel(long saleOrderItemId, string tag)
{
    public long SaleOrderItemId { get; } = saleOrderItemId;
    public string Tag { get; } = tag;
}
