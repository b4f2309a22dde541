/*
 * Item cost option criteria: an item id array, an optional return date and an optional customer
 * credit id.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.CustomerCredit;

public class CustomerCreditItemCostOptionsFilter : BaseFilter
{
    public long[] ItemIds { get; set; }

    public DateTime? ReturnDate { get; set; }

    public long? CustomerCreditId { get; set; }
}
