using OMS.Shared.Common.Enums.CollectionActivities;
using OMS.Shared.Common.Enums.CollectionSettings;

namespace OMS.Models.Shared.CollectionActivities.Eligibility;

/// <summary>
/// One open invoice as seen by Classify; only positive OpenBalance and a set DueDate make it count.
/// </summary>
public class EligibilityInvoiceInput
{
    public long InvoiceId { get; set; }
    public DateTime? DueDate { get; set; }
    public decimal OpenBalance { get; set; }
}

/// <summary>
/// Everything Classify needs for one customer, supplied by the caller so no lookup happens during
/// classification.
/// </summary>
public class CustomerEligibilityInput
{
    public long CustomerId { get; set; }
    public CurrentInvoiceRule CurrentInvoiceRule { get; set; }
    public DateTime WorkDate { get; set; }
    public IList<EligibilityInvoiceInput> OpenInvoices { get; set; } = new List<EligibilityInvoiceInput>();

    /// <summary>Every invoice id covered by an active manual
    /// collection activity.  The caller supplies this set, so
    /// classification stays pure and does not query.</summary>
    public ISet<long> InvoiceIdsInActiveManualActivity { get; set; } = new HashSet<long>();
}

/// <summary>
/// Route, target type and eligible ids are set together; TargetActivityType is null whenever no
/// invoice is eligible.
/// </summary>
public class CustomerEligibilityResult
{
    public long CustomerId { get; set; }
    public WorkEligibilityRoute Route { get; set; }
    public CollectionActivityType? TargetActivityType { get; set; }
    public IList<long> EligibleInvoiceIds { get; set; } = new List<long>();
    public string? Reason { get; set; }

    /// <summary>Invoice ids already covered by an active manual
    /// activity.</summary>
    public IList<long> ManualCoveredInvoiceIds { get; set; } = new List<long>();
}
