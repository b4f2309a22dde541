/*
 * Split request: the source bill and the lines with quantities to move.
 */
namespace OMS.Models.Shared.Bill;

public class SplitBillModel
{
    public long SourceBillId { get; set; }
    public IList<SplitBillItemDto> Items { get; set; }
}
