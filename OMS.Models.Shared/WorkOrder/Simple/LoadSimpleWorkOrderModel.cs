/*
 * Identifies a simple work order to load, either by its own Id or by the id and type of the order
 * it is linked to.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.WorkOrder.Simple;

public class LoadSimpleWorkOrderModel
{
    public long? Id { get; set; }
    public long? LinkedToOrderId { get; set; }
    public BusinessObjectType LinkedToOrderType { get; set; }
}
