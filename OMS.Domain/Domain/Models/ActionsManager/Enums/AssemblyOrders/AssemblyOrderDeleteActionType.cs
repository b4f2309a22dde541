/*
 * Choices for deleting an assembly order, shaped like the close choices. The four captions differ
 * only in saying Delete rather than Close and take implicit values 0 to 3. BringThenDelete,
 * ForceDelete and ReceiveThenDelete are pinned at 4 to 6.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.AssemblyOrders;

public enum AssemblyOrderDeleteActionType
{
    [Description("Delete AO")]
    Delete,
    [Description("Delete AO & Close APR for remaining Qty & Unreserve raw material")]
    UnreserveSaleOrderItems,
    [Description("Delete AO & Create APR for remaining Qty & Unreserve raw material")]
    UnreserveAndCreateRequest,
    [Description("Delete AO & Create APR for remaining Qty & Reserve raw material")]
    UnreserveAndProcessRequest,

    [Description("Bring Then Delete")]
    BringThenDelete = 4,
    [Description("Force Delete")]
    ForceDelete = 5,
    [Description("Receive Then Delete")]
    ReceiveThenDelete = 6,
}
