/*
 * Declares a required Qty with an optional ItemCost and Amount for a receipt line.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.ItemReceipt;

public interface IUomItemReceiptItem : IUomObject
{
    decimal Qty { get; set; }
    decimal? ItemCost { get; set; }
    decimal? Amount { get; set; }
}
