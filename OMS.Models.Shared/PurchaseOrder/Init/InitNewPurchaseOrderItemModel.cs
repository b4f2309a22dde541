/*
 * One item line for starting a new purchase order: a required item id, plus an optional quantity,
 * cost and unit of measure.
 */
using System.ComponentModel.DataAnnotations;

namespace OMS.Models.Shared.PurchaseOrder.Init;

public class InitNewPurchaseOrderItemModel
{
    public long ItemId { get; set; }

    public decimal? Qty { get; set; }

    public decimal? Cost { get; set; }

    public long? UnitOfMeasureId { get; set; }
}
