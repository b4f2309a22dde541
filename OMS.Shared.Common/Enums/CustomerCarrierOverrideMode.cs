using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

/// <summary>Interaction mode for the Carrier Override Analysis screen.</summary>
/// <remarks>
/// <see cref="None"/> is the no-org-selected placeholder; the toolbar shows a "None" pill and
/// buckets are empty. <see cref="Bulk"/> drives the single "Apply This Carrier" button that
/// overrides every customer in view with the selected carrier. <see cref="PerCarrier"/> shows
/// "Use As Default" per bucket row, each setting that row's carrier on its in-view sub-org
/// customers.
/// </remarks>
public enum CustomerCarrierOverrideMode
{
    /// <summary>Not-yet-selected placeholder; toolbar has no preview pill, buckets are empty.</summary>
    [Name("None")] [Description("None")] None = 0,

    /// <summary>Apply This Carrier button; one carrier propagates across every in-view sub-org.</summary>
    [Name("Bulk Override")] [Description("Bulk Override")] Bulk = 1,

    /// <summary>Per-row Use As Default button; each sub-org uses its own preview pick.</summary>
    [Name("Override Per Carrier")] [Description("Override Per Carrier")] PerCarrier = 2,
}
