/*
 * One task line of a work order being saved. It can point at an item group item, an item or a
 * manual task, and its two flags mark whether the line is a bill-of-materials entry or an other
 * item.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.WorkOrder.Save;

public class SaveWorkOrderTaskContract
{
    public long? Id { get; set; }
    public long? ItemGroupItemId { get; set; }
    public long? ItemId { get; set; }
    public long? ManualTaskId { get; set; }
    public long? UnitOfMeasureId { get; set; }
    public bool IsBillOfMaterials { get; set; }
    public bool IsOtherItem { get; set; }
    /// <summary>
    /// Qty is not nullable, so a task sent without it holds zero.
    /// </summary>
    public decimal Qty { get; set; }
    public bool Checked { get; set; }
    public string Description { get; set; }
    public string UniqueSystemIdentificator { get; set; }
    public long? SaleOrderItemId { get; set; }
    public AllocationType AllocationType { get; set; }
}
