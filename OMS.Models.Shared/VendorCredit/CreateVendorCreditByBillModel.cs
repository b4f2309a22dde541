/*
 * Request to build a vendor credit from chosen items of one bill.
 */
namespace OMS.Models.Shared.VendorCredit;

public class CreateVendorCreditByBillModel
{
    public long BillId { get; set; }

    public IList<long> BillItemIds { get; set; }
}
