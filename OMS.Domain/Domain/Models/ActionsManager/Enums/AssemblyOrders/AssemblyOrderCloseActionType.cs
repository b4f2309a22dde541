/*
 * Choices offered when an assembly order is closed, each captioned by its Description attribute.
 * The first four take the implicit values 0 to 3, and Assemble, CloseShort and Force are pinned at
 * 4 to 6.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.AssemblyOrders;

public enum AssemblyOrderCloseActionType
{
    [Description("Close AO")]
    Close,
    [Description("Close AO & Close APR for remaining Qty & Unreserve raw material")]
    UnreserveSaleOrderItems,
    [Description("Close AO & Create APR for remaining Qty & Unreserve raw material")]
    UnreserveAndCreateRequest,
    [Description("Close AO & Create APR for remaining Qty & Reserve raw material")]
    UnreserveAndProcessRequest,

    [Description("Assemble")]
    Assemble = 4,
    [Description("Close Short")]
    CloseShort = 5,
    [Description("Force")]
    Force = 6,
}
