/*
 * Gives each pick state display text, a hex colour and a sort position that follows the pick
 * workflow.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ShipOrders
{
    /// <summary>
    /// Pick progress of a ship order. Order follows the workflow, not the value: NotReadyToPick (3)
    /// sorts first, then ReadyToPick, SentToPick, InPicking, PartiallyPicked, and Picked (1) last.
    /// </summary>
    public enum PickedStatus
    {
        [Description("")]
        [StatusColor("#757575")]
        [Order(0)]
        None = 0,

        [Description("Picked")]
        [StatusColor("#4CAF50")]
        [Order(6)]
        Picked = 1,

        [Description("Partially Picked")]
        [StatusColor("#9C27B0")]
        [Order(5)]
        PartiallyPicked = 2,
        
        [Description("Not Ready to Pick")]
        [StatusColor("#F57C00")]
        [Order(1)]
        NotReadyToPick = 3,
        
        [Description("Ready to Pick")]
        [StatusColor("#2196F3")]
        [Order(2)]
        ReadyToPick = 4,
        
        /// <summary>
        /// SentToPick and InPicking use neutral grey even though picking is under way. Picked is
        /// the only green state, and PartiallyPicked is purple.
        /// </summary>
        [Description("Sent to Pick")]
        [StatusColor("#757575")]
        [Order(3)]
        SentToPick = 5,

        [Description("In Picking")]
        [StatusColor("#757575")]
        [Order(4)]
        InPicking = 6,

        /// <summary>
        /// Members from NotPicked (7) on carry only a Description, with no colour or Order. Here
        /// All (8) is an ordinary value, not a -1 filter.
        /// </summary>
        [Description("Not Picked")]
        NotPicked = 7,
        [Description("All")]
        All = 8,
        [Description("Full")]
        Full = 9,
        [Description("Start")]
        Start = 10,
        [Description("In Progress")]
        InProgress = 11,
    }
}
