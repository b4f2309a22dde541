/*
 * Criteria for searching customer credits. It holds number, phone and PO text, and customer,
 * brand, category, alt sales rep, tag and attention reason id lists. It also holds return date and
 * amount bounds, statuses, and many bool switches, including ones for counters.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Credits;

namespace OMS.Models.Shared.Filter.Customer;

public class CustomerCreditFilter : BaseFilter
{
    public string Number { get; set; }

    public IList<long> CustomerIds { get; set; }

    public string CustomerPhone { get; set; }

    public DateTime? ReturnDateFrom { get; set; }

    public DateTime? ReturnDateTo { get; set; }

    public decimal? AmountFrom { get; set; }

    public decimal? AmountTo { get; set; }

    public IList<CustomerCreditStatus> Statuses { get; set; }

    public bool SkipUsedBalance { get; set; }

    public bool ViewAll { get; set; }

    /// <summary>
    /// Newtonsoft.Json skips UserId in both directions, so it is filled in code rather than read
    /// from a JSON request.
    /// </summary>
    [JsonIgnore]
    public long? UserId { get; set; }

    public IList<long> BrandIds { get; set; }

    public IList<long> CategoryIds { get; set; }

    public IList<long> AltSalesRepIds { get; set; }

    public bool NotRefundedOnly { get; set; }

    public long? CurrentCheckId { get; set; }

    public long? SalesRepId { get; set; }

    public string CustomerPO { get; set; }

    public bool HasNoRoute { get; set; }

    public IList<long> TagIds { get; set; }

    public IList<long> AttentionNeededReasonIds { get; set; }

    public bool AttentionNeededOnly { get; set; }

    public bool NoAttentionNeededOnly { get; set; }

    public bool CalculateTagCounters { get; set; }

    public bool CalculateAttentionReasonCounters { get; set; }

    public bool CreatedFromRouteOnly { get; set; }

    public bool HideReceivedPickups { get; set; }
}
