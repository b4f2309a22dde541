/*
 * Paging filter for vendor credits by number, vendor, phone, amount text, return date range,
 * statuses, brands, categories, labels, tags and attention reasons. It implements
 * IVendorCodeFilter and carries flags for access scope, routing, counters and received pickups.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Interfaces.Vendor;
using OMS.Shared.Common.Enums.Credits;
using System;

namespace OMS.Models.Shared.Filter.Vendor;

public class VendorCreditFilter : BaseFilter, IVendorCodeFilter
{
    public string Number { get; set; }
    public long? VendorId { get; set; }
    public string VendorPhone { get; set; }
    /// <summary>
    /// Amount is held as a string, not a number, so any numeric matching happens wherever the
    /// filter is applied.
    /// </summary>
    public string Amount { get; set; }
    public DateTime? ReturnDateFrom { get; set; }
    public DateTime? ReturnDateTo { get; set; }
    public IList<VendorCreditStatus> Statuses { get; set; }
    public bool ViewAll { get; set; }
    /// <summary>
    /// Newtonsoft.Json skips UserId, so it is set in code and not taken from request JSON.
    /// </summary>
    [JsonIgnore]
    public long? UserId { get; set; }
    public IList<long> BrandIds { get; set; }
    public IList<long> CategoryIds { get; set; }
    public IList<long> LabelIds { get; set; }
    public bool HasNoRoute { get; set; }
    public bool LoadVendorCode { get; set; }

    public IList<long> TagIds { get; set; }

    public IList<long> AttentionNeededReasonIds { get; set; }
    public bool AttentionNeededOnly { get; set; }
    public bool NoAttentionNeededOnly { get; set; }
    /// <summary>
    /// These two flags ask for tag and attention-reason counters alongside the results; both are
    /// false unless set.
    /// </summary>
    public bool CalculateTagCounters { get; set; }
    public bool CalculateAttentionReasonCounters { get; set; }
    public bool HideReceivedPickups { get; set; }
}
