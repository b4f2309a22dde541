/*
 * Plain result holder for a get-or-create work-activity call, with no logic of its own; InvoiceIds
 * starts as an empty list rather than null.
 */
using OMS.Shared.Common.Enums.CollectionActivities;

namespace OMS.Models.Shared.CollectionActivities.Eligibility;

public class GetOrCreateWorkActivityResult
{
    public bool Enabled { get; set; }
    public bool Success { get; set; }
    public bool Created { get; set; }
    public Guid? ActivityId { get; set; }
    public CollectionActivityType? ActivityType { get; set; }
    public IList<long> InvoiceIds { get; set; } = new List<long>();
    public string? Reason { get; set; }
    public string? ErrorMessage { get; set; }
}
