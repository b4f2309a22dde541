using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.EmailTemplate;

/// <summary>
/// Events that can trigger a template. Values are positional, so append rather than insert.
/// </summary>
public enum EmailTemplateActionType
{
    [Description("New")]
    [Name("New")]
    New,
    [Description("Modified")]
    [Name("Modified")]
    Modified,
    [Description("Pickup Order")]
    [Name("Pickup Order")]
    PickupOrder,
    [Description("Delivery Order")]
    [Name("Delivery Order")]
    DeliveryOrder,
    /// <summary>
    /// The member name reads FinishingScanning while the label reads "Finished Scanning".
    /// </summary>
    [Description("Finished Scanning")]
    [Name("Finished Scanning")]
    FinishingScanning
}
