/*
 * Takes the id list from IdsModel and adds an optional unit type, customer and warehouse scopes,
 * and a switch for loading selling items.
 */
using OMS.Models.Shared.Base;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.Models.Shared.Item.ExpenseTemplate.Filters;

public class LoadItemExpenseTemplateListModel : IdsModel
{
    public UnitOfMeasureBusinessObjectType? UOMType { get; set; }
    public long? CustomerId { get; set; }
    public long? WarehouseId { get; set; }
    public long? AllocationWarehouseId { get; set; }
    public bool LoadSellingItems { get; set; }
}
