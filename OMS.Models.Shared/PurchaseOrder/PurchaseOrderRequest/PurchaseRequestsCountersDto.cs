/*
 * Purchase request counts: all of them, drop-ship ones and non-drop-ship ones.
 */
using System.ComponentModel.DataAnnotations;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;

public class PurchaseRequestsCountersDto
{
    public long All { get; set; }

    public long DropShip { get; set; }

    public long NonDropShip { get; set; }
}
