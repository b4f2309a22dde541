/*
 * Requests a merge of the bills in BillIds, with a MergeSameItems flag.
 */
namespace OMS.Models.Shared.Bill
{
    public class BillMergeModel
    {
        public IList<long> BillIds { get; set; }
        public bool MergeSameItems { get; set; }
    }
}
