/*
 * Action taken on closing a work order. KeepPO is 0 and the default.
 */
namespace OMS.Shared.Common.Enums.WorkOrder;

public enum WorkOrderCloseAction
{
    KeepPO = 0,

    Delete = 1
}
