/*
 * Result of marking needs pickup: outcome, success flag, message, and the nullable stage and
 * requested date.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.RoutePickup;

public class MarkNeedsPickupResult
{
    public MarkNeedsPickupOutcome Outcome { get; set; }
    public bool Success { get; set; }
    public string? Message { get; set; }

    public RoutePickupStage? CurrentStage { get; set; }
    public DateTime? RequestedPickupDate { get; set; }
}
