/*
 * Paging filter scoped to one bill, optionally narrowed to one bill line by BillItemId.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Bill.RelatedDocuments;

public class BillInventorySourcedCustomerSaleFilter : BaseFilter
{
    public long BillId { get; set; }
    public long? BillItemId { get; set; }
}
