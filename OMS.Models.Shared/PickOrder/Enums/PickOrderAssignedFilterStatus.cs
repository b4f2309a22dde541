using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.PickOrder.Enums;

/// <summary>
/// Filter status for assigned user task list when pick order assigned to user
/// </summary>
public enum PickOrderAssignedFilterStatus
{
    /// <summary>
    /// All but crossed out user tasks
    /// </summary>
    [StatusColor("#4CAF50")]                // Override default color (is set ModalAction - use ActionButton style Warning)
    [Description("All")]
    All         = 0,

    /// <summary>
    /// NA - not available user tasks
    /// </summary>
    [StatusColor("#F44336")]                // Override default color (is set ModalAction - use ActionButton style Warning)
    [Description("NA")]
    NA          = 1,

    /// <summary>
    /// By picker crossed out user tasks
    /// </summary>
    [StatusColor("#F44336")]                // Override default color (is set ModalAction - use ActionButton style Warning)
    [Description("P")]
    CrossedOutPicker = 2,

    /// <summary>
    /// By checker crossed out user tasks
    /// </summary>
    [StatusColor("#F44336")]                // Override default color (is set ModalAction - use ActionButton style Warning)
    [Description("C")]
    CrossedOutChecker = 3
}
