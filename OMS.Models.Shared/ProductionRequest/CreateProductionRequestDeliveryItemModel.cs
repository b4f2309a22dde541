/*
 * One delivery split for a production request: a warehouse, a quantity and an optional customer.
 */
using System.ComponentModel.DataAnnotations;

namespace OMS.Models.Shared.ProductionRequest;

public class CreateProductionRequestDeliveryItemModel
{
    public long WarehouseId { get; set; }
    public decimal Qty { get; set; }
    public long? CustomerId { get; set; }
}
