namespace OMS.ViewModels.WorkOrder;

/// <summary>
/// Published when the scan logs of a work order change what the order holds, so its screens reload.
/// </summary>
public class WorkOrderChangedMessage
{
    public WorkOrderChangedMessage(long workOrderId)
    {
        WorkOrderId = workOrderId;
    }

    public long WorkOrderId { get; }
}
