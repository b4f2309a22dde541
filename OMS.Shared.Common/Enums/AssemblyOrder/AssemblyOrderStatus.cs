/*
 * Lifecycle states of an assembly order, each with a Description text. Values 0 through 8 also
 * carry a StatusColor hex code, grouped by phase: gray for quote, orange for pending PO, blue for
 * the in-process stages, green for received and closed, and red for void.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.AssemblyOrder
{
    public enum AssemblyOrderStatus
    {
        [Description("Quote")]
        [StatusColor("#757575")] // gray
        Quote = 0,

        [Description("Pending PO")]
        [StatusColor("#F57C00")] // orange
        PendingPO = 1,

        [Description("In Process")]
        [StatusColor("#2196F3")] // blue
        InProcess = 2,

        [Description("Ready to Production")]
        [StatusColor("#2196F3")] // blue
        ReadyToProduction = 3,

        [Description("In Production")]
        [StatusColor("#2196F3")] // blue
        InProduction = 4,

        [Description("Partial Received")]
        [StatusColor("#4CAF50")] // green
        PartialReceived = 5,

        [Description("Received")]
        [StatusColor("#4CAF50")] // green
        Received = 6,

        [Description("Closed")]
        [StatusColor("#4CAF50")] // green
        Closed = 7,

        [Description("Void")]
        [StatusColor("#F44336")] // red
        Void = 8,

        /// <summary>
        /// Allocated through Open carry no StatusColor, so code reading that attribute finds
        /// nothing for them. Their numbers, 9 to 12, also have no counterpart in
        /// AssemblyOrderBucket.
        /// </summary>
        [Description("Allocated")]
        Allocated = 9,
        [Description("Completed")]
        Completed = 10,
        [Description("New")]
        New = 11,
        [Description("Open")]
        Open = 12,
    }
}
