using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.PickOrder.Enums;

/// <summary>
/// Pick order tab type (related to tab in grid)
/// </summary>
public enum PickOrderTabType
{
    /// <summary>
    /// Ready to picking tab
    /// </summary>
    [Description("Ready to Pick")]
    [StatusColor("#757575")]                // Override default color (is set ModalAction - use ActionButton style Small)
    ReadyToPick          = 0,

    /// <summary>
    /// Picked tab
    /// </summary>
    [Description("Picked")]
    [StatusColor("#2196F3")]                // Override default color (is set ModalAction - use ActionButton style Information)
    Picked               = 1,

    /// <summary>
    /// Closed tab
    /// </summary>
    [Description("Closed")]
    [StatusColor("#4CAF50")]                // Override default color (is set ModalAction - use ActionButton style Success)
    Closed               = 2,

    /// <summary>
    /// Tab with pick orders what assigned, but not finished
    /// Means partially picked items
    /// </summary>
    [Description("In Process")]
    [StatusColor("#757575")]                // Override default color (is set ModalAction - use ActionButton style Small)
    InProcess            = 4,

    /// <summary>
    /// Awaiting verification
    /// </summary>
    [Description("Awaiting Verification")]
    [StatusColor("Yellow")]                // Override default color (is set ModalAction - use ActionButton style Small)
    AwaitingVerification = 5,
    [Description("Draft")]
    Draft,

    [Description("Completed")]
    Completed = 7,
    [Description("New With PO Assigned")]
    NewWithPOAssigned = 8,
    [Description("Checking")]
    Checking = 9,
}
