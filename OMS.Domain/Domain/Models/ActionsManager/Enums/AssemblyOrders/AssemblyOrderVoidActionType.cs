/*
 * Choices for voiding an assembly order, shaped like the close and delete choices. Four captions
 * pair Void AO with closing or creating an APR, at implicit values 0 to 3. BringVoid, ForceVoid
 * and ReceiveVoid are pinned at 4 to 6.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.AssemblyOrders;

public enum AssemblyOrderVoidActionType
{
    [Description("Void AO")]
    Void,
    [Description("Void AO & Close APR for remaining Qty & Unreserve raw material")]
    UnreserveSaleOrderItems,
    [Description("Void AO & Create APR for remaining Qty & Unreserve raw material")]
    UnreserveAndCreateRequest,
    [Description("Void AO & Create APR for remaining Qty & Reserve raw material")]
    UnreserveAndProcessRequest,

    [Description("Bring Void")]
    BringVoid = 4,
    [Description("Force Void")]
    ForceVoid = 5,
    [Description("Receive Void")]
    ReceiveVoid = 6,
}
