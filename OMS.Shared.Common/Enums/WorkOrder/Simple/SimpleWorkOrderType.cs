/*
 * Simple work order kinds. Default is 0, so it is also the enum default.
 */
namespace OMS.Shared.Common.Enums.WorkOrder.Simple;

public enum SimpleWorkOrderType
{
    Default = 0,

    Template = 1,

    WorkOrder = 2,
}
