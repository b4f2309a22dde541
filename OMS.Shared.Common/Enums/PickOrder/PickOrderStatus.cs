/*
 * Lists pick order states with display text, and a hex StatusColor on the first three.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PickOrder
{
    /// <summary>
    /// ReadyToPick displays as Sent To Pick. Implicit numbering: 0, 1, 2.
    /// </summary>
    public enum PickOrderStatus
    {
        [Description("Sent To Pick")]
        [StatusColor("#757575")]
        ReadyToPick,
        [Description("Picked")]
        [StatusColor("#2196F3")]
        Picked,
        [Description("Closed")]
        [StatusColor("#4CAF50")]
        Closed,
        /// <summary>
        /// None has no explicit value and so is 3, one past Closed.
        /// </summary>
        [Description("None")]
        None,

        /// <summary>
        /// Dispatched 6, Draft 5 and InProgress 4 are declared out of numeric order; their numbers,
        /// not their order in the source, decide comparisons.
        /// </summary>
        [Description("Dispatched")]
        Dispatched = 6,
        [Description("Draft")]
        Draft = 5,
        [Description("In Progress")]
        InProgress = 4,
        [Description("Not Started")]
        NotStarted = 7,
        [Description("Not Touched")]
        NotTouched = 8,
        [Description("Open")]
        Open = 9,
        [Description("Pending")]
        Pending = 10,
        [Description("Verified")]
        Verified = 11,
    }
}
