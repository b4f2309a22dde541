namespace OMS.Shared.Common.Enums.WorkOrder.Simple;

/// <summary>
/// Default is zero, so an unset type is not a template.
/// </summary>
public enum SimpleWorkOrderType
{
    Default = 0,

    Template = 1,

    // Read by the code, not declared in the first commit: values continue after the highest.
    WorkOrder = 2,
}
