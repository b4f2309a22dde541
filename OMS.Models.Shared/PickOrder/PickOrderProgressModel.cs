/*
 * Progress of one pick order: quantities on the pick order and on its ship orders, line counts
 * done by pickers and by checkers, and total cases.
 */
namespace OMS.Models.Shared.PickOrder;

public class PickOrderProgressModel
{
    public long PickOrderId { get; set; }

    public decimal PickOrderTotalQty { get; set; }

    public decimal PickOrderItemsQty { get; set; }

    public decimal ShoTotalQty { get; set; }

    public decimal ShoQtyPicked { get; set; }

    public int TotalLineCount { get; set; }

    public int PickerPickedLineCount { get; set; }

    public int CheckerVerifiedLineCount { get; set; }

    public decimal TotalCases { get; set; }
}
