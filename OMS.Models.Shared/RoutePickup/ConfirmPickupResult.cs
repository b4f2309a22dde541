/*
 * Result of a pickup confirmation: outcome plus the route pickup stage, if any.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.RoutePickup;

public class ConfirmPickupResult
{
    public ConfirmPickupOutcome Outcome { get; set; }

    public RoutePickupStage? CurrentStage { get; set; }
}
