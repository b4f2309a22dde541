using System;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Models.Shared.InventoryCount.Automation;

// What TryClaimOccurrenceAsync decided - the same resolved fact RunAsync's normal path and
// AbandonOccurrenceAsync both need back: whether this caller (acquired on a gap OR renewed on its own
// still-valid lease) holds the lease and its OwnerToken, or did not get it and why (already
// completed, lease still genuinely held, max attempts exhausted, or deferred), with each case needing a
// different caller action rather than a single proceed/retry bool (design-reference section 5)
public class InventoryCountOccurrenceClaimDto
{
    /// <summary>
    /// When false, ClaimId and OwnerToken are null; read ExistingState to find out why.
    /// </summary>
    public bool Claimed { get; set; }

    // the random GUID naming THIS specific claim attempt - null when not Claimed
    public Guid? ClaimId { get; set; }

    // the per-takeover random token RunAsync compares on every claim-related step and
    // AbandonOccurrenceAsync's UPDATE - null when not Claimed
    public Guid? OwnerToken { get; set; }

    // the displaced run when this caller's claim took over one - null otherwise (a fresh gap, never
    // taken over)
    public string PreviousRunId { get; set; }

    // the updated row's own Outcome column - the caller's own audit fields for its own automation
    // attempt
    public string Outcome { get; set; }

    // populated only when this call did not get Claimed - which kind of failure, and the details each
    // one's own message needs
    public InventoryCountOccurrenceClaimState? ExistingState { get; set; }
    /// <summary>
    /// These describe the existing occurrence when the claim was refused: how many tries, which
    /// run, and when the lease runs out.
    /// </summary>
    public int AttemptCount { get; set; }
    public string ExistingRunId { get; set; }
    public DateTime? LeaseExpiresAt { get; set; }
    public DateTime? CompletedAt { get; set; }
    public string FailureMessage { get; set; }
}
