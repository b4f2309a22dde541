using OMS.Shared.Common.Enums.CollectionActivities;
using OMS.Shared.Common.Enums.CollectionSettings;
using OMS.Shared.Common.Enums.PaymentArrangements;

namespace OMS.Models.Shared.CollectionActivities.Eligibility;

/// <summary>
/// Input to WorkEligibilityRules.ResolveWorkLane. Pure value, no EF/DB access.
/// Nullable where the caller may not know.
/// </summary>
public class WorkLaneInput
{
    /// <summary>The workflow activity's own type (null when the caller has no activity in hand).</summary>
    public CollectionActivityType? ActivityType { get; set; }

    /// <summary>The customer's configured CollectionStartingMethod — consulted only when ActivityType is Start.</summary>
    public CollectionStartingMethod StartingMethod { get; set; }

    /// <summary>The activity's/candidate's own PaymentHandlingMethod, when known.</summary>
    public PaymentHandlingMethod? HandlingMethod { get; set; }

    /// <summary>True when the customer is flagged as needing a field visit.</summary>
    public bool NeedsFieldVisit { get; set; }

    /// <summary>A still-future time if this event is currently snoozed; null when not snoozed.</summary>
    public DateTime? SnoozedUntil { get; set; }

    /// <summary>The caller's notion of "now"; consulted only for SnoozedUntil.</summary>
    public DateTime AsOf { get; set; }

    /// <summary>True when this card is a follow-up rather than a first pass — drives the FollowUps lane.</summary>
    public bool IsFollowUp { get; set; }

    /// <summary>True when the activity being classified carries an action type — drives the Issues lane for calls.</summary>
    public bool HasActionType { get; set; }

    /// <summary>Work date for an Action-task card.</summary>
    public DateTime? WorkDate { get; set; }
}
