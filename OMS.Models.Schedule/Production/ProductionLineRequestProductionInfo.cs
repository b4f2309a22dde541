/*
 * Describes the production details of a production line request: item, work order, descriptions,
 * quantities, customers, sale orders and production flows. The raw WorkOrderId and WorkOrderName
 * are hidden from JSON, and Map turns them into the serialized WorkOrder reference.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.WorkOrder;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Schedule.Production;

public class ProductionLineRequestProductionInfo : BaseDto
{
    [JsonIgnore]
    public long? ItemId { get; set; }
    public SellingItemModel Item { get; set; }
    [JsonIgnore]
    public long? WorkOrderId { get; set; }
    [JsonIgnore]
    public string WorkOrderName { get; set; }
    public NameDto WorkOrder { get; set; }
    public string Description { get; set; }
    public string SecondaryDescription { get; set; }
    public decimal? OrderedQty { get; set; }
    public decimal? ReceivedQty { get; set; }
    public IList<CustomerShortDto> Customers { get; set; } = new List<CustomerShortDto>();
    public IList<NameDto> SaleOrders { get; set; } = new List<NameDto>();
    public IList<WorkOrderProductionFlowDto> ProductionFlows { get; set; } = new List<WorkOrderProductionFlowDto>();

    /// <summary>
    /// Returns a new instance and leaves this one unchanged. Item and the three lists are assigned
    /// by reference, so both objects share them. ItemId, WorkOrderId and WorkOrderName are not
    /// copied, so they stay null on the result.
    /// </summary>
    public ProductionLineRequestProductionInfo Map()
    {
        ProductionLineRequestProductionInfo result = new()
        {
            Id = this.Id,
            Item = this.Item,
            ProductionFlows = this.ProductionFlows,
            Description = this.Description,
            SecondaryDescription = this.SecondaryDescription,
            OrderedQty = this.OrderedQty,
            ReceivedQty = this.ReceivedQty,
            Customers = Customers,
            SaleOrders = SaleOrders,
        };

        // Without a WorkOrderId, the result's WorkOrder stays null, even if this instance has
        // WorkOrder set.
        if (this.WorkOrderId.HasValue)
        {
            result.WorkOrder = new NameDto
            {
                Id = this.WorkOrderId,
                Name = this.WorkOrderName,
                BusinessObjectType = BusinessObjectType.WorkOrder
            };
        }

        return result;
    }
}
