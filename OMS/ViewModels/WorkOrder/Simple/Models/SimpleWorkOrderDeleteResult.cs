namespace OMS.ViewModels.WorkOrder.Simple.Models;

/// <summary>
/// Close result of the simple work order screen after Delete. A work order that was passed in and
/// never saved is not sent to the server; its result counts as deleted.
/// </summary>
public class SimpleWorkOrderDeleteResult
{
    public bool Deleted { get; set; } = true;
}
