/*
 * Pairs a ContainerLoadOrderId with the quantity linked to it.
 */
namespace OMS.Models.Shared.PurchaseOrder;

public class PurchaseOrderItemLinkToCltModel
{
    public long ContainerLoadOrderId { get; set; }

    public decimal Qty { get; set; }
}
