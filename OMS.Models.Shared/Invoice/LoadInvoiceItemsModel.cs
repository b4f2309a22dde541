/*
 * Adds optional customer and warehouse ids, a load type and a commission-items-only flag to the id
 * list inherited from IdsModel, for loading invoice items.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;

namespace OMS.Models.Shared.Invoice;

public class LoadInvoiceItemsModel : IdsModel
{
    public long? CustomerId { get; set; }
    public long? WarehouseId { get; set; }
    public long? AllocationWarehouseId { get; set; }
    public OrderLoadType LoadType { get; set; }
    public bool LoadCommissionItemOnly { get; set; }
}
