/*
 * Sales history criteria for customer credits: optional item, customer and current credit ids,
 * date bounds, an attention flag, and alternate item ids.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.CustomerCredit;

public class CustomerCreditSalesHistoryFilter : BaseFilter
{
    public long? ItemId { get; set; }

    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }

    public long? CustomerId { get; set; }

    public long? CurrentCreditId { get; set; }

    public bool OnlyAttention { get; set; }

    public IList<long> AltItemIds { get; set; }
}
