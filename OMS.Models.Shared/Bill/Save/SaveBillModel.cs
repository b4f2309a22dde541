/*
 * Save request bundling BillContract, item and expense lines, drop-ship invoice ids and a reason;
 * none of the lists has a default.
 */
namespace OMS.Models.Shared.Bill.Save
{
    public class SaveBillModel
    {
        public BillContract Bill { get; set; }
        public IList<BillItemContract> BillItems { get; set; }
        public IList<BillExpenseContract> Expenses { get; set; }
        public bool NeedToUnlinkLandedCostDocuments { get; set; }
        public IList<long> DropShipInvoiceIdsToApprove { get; set; }
        public string? Reason { get; set; }
    }
}
