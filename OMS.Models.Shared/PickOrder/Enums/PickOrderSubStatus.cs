using System.ComponentModel;

namespace OMS.Models.Shared.PickOrder.Enums;

/// <summary>
/// PickOrderPickStatus Item pick status
/// Sub statuses for picking process
/// </summary>
public enum PickOrderSubStatus
{
    /// <summary>
    /// Default state
    /// </summary>
    None = 0,

    /// <summary>
    /// Assigned and in process of picking
    /// </summary>
    [Description("In Process")]
    InProcess = 2,

    /// <summary>
    /// Picked, but awaiting its verification
    /// </summary>
    [Description("Awaiting Verification")]
    AwaitingVerification = 3,

    /// <summary>
    /// After pick and verify, someone assigned for checking 
    /// </summary>
    [Description("In Checking")]
    InChecking = 4,

    [Description("Verified")]
    Verified = 5,
    [Description("Delivered")]
    Delivered = 6,
    [Description("Pending")]
    Pending = 7,
}
