/*
 * One bill line and the quantity of it to split off.
 */
namespace OMS.Models.Shared.Bill;

public class SplitBillItemDto
{
    public long BillItemId { get; set; }
    public decimal SplitQty { get; set; }
}
