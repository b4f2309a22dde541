namespace OMS.Shared.Common.Enums.WorkOrder;

/// <summary>
/// The status a reopened work order goes back to. Read by the code, not declared in the first
/// commit.
/// </summary>
public enum ReOpenWorkOrderStatus
{
    Created = 0,
    InProgress = 1
}
