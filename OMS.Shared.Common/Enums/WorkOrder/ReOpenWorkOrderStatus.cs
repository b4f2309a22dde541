namespace OMS.Shared.Common.Enums.WorkOrder;

/// <summary>
/// The status a reopened work order goes back to.
/// </summary>
public enum ReOpenWorkOrderStatus
{
    Created = 0,
    InProgress = 1
}
