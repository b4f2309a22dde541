/*
 * Collects validation issues; the result is valid only when there are no issues.
 */
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Payment;

public class BulkReallocationValidationResult
{
    public IList<ValidationIssueDto> Issues { get; set; } = new List<ValidationIssueDto>();

    public bool IsValid => !Issues.Any();

    /// <summary>
    /// Null when Issues is empty.
    /// </summary>
    public string SummaryReason => Issues.FirstOrDefault()?.Message;
}
