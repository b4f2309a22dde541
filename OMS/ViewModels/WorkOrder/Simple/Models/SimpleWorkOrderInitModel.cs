/*
 * Holds the data a simple work order starts from: an optional type, its item DTOs, the work order
 * DTO and a SaveWithOrder flag.
 */
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Shared.Common.Enums.WorkOrder.Simple;

namespace OMS.ViewModels.WorkOrder.Simple.Models;

public class SimpleWorkOrderInitModel
{
    public SimpleWorkOrderType? Type { get; set; }

    public IList<SimpleWorkOrderItemDto> Items { get; set; }

    public SimpleWorkOrderDto SimpleWorkOrder { get; set; }

    public bool SaveWithOrder { get; set; }
}
