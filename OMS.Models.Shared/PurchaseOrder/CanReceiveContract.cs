/*
 * Asks whether the listed purchase orders can be received, with a drop-ship mode flag.
 */
namespace OMS.Models.Shared.PurchaseOrder;

public class CanReceiveContract
{
    public IList<long> PurchaseOrderIds { get; set; }

    public bool DropShipMode { get; set; }
}
