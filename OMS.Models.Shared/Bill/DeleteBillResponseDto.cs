/*
 * Delete result; the constructor sets SaleOrderIds to an empty list.
 */
namespace OMS.Models.Shared.Bill;

public class DeleteBillResponseDto
{
    public DeleteBillResponseDto()
    {
        SaleOrderIds = new List<long>();
    }
    
    public bool Deleted { get; set; }
    public IList<long> SaleOrderIds { get; set; }
}
