/*
 * Paging filter from BaseFilter, narrowed to a single bill line by BillItemId.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Bill.ProfitAndLoss;

public class BillItemVendorReturnFilter : BaseFilter
{
    public long BillItemId { get; set; }
}
