/*
 * Lists the states an assembly order line can be in, each with a display label, and values 0 to 9
 * also carry a StatusColor hex code. Values run without gaps from 0 to 14, all set explicitly.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.AssemblyOrder
{
    /// <summary>
    /// Item statuses are numbered differently from order statuses: RequiresAttention at 3 shifts
    /// the later ones up by one.
    /// </summary>
    public enum AssemblyOrderItemStatus
    {
        [Description("Not Processed")]
        [StatusColor("#757575")] // gray
        NotProcessed = 0,

        [Description("Pending PO")]
        [StatusColor("#F57C00")] // orange
        PendingPO = 1,

        [Description("PO In Process")]
        [StatusColor("#9C27B0")] // purple
        POInProcess = 2,

        [Description("Requires Attention")]
        [StatusColor("#F44336")] // red
        RequiresAttention = 3,

        /// <summary>
        /// ReadyToProduction, InProduction and PartialReceived share the hex #2196F3, so their
        /// colour does not tell them apart.
        /// </summary>
        [Description("Ready to Production")]
        [StatusColor("#2196F3")] // light blue
        ReadyToProduction = 4,

        [Description("In Production")]
        [StatusColor("#2196F3")] // blue
        InProduction = 5,

        [Description("Partial Received")]
        [StatusColor("#2196F3")] // blue
        PartialReceived = 6,

        [Description("Received")]
        [StatusColor("#4CAF50")] // green
        Received = 7,

        /// <summary>
        /// ClosedAssembly shares #4CAF50 with Received, and Void below shares #F44336 with
        /// RequiresAttention.
        /// </summary>
        [Description("Closed Assembly")]
        [StatusColor("#4CAF50")] // green
        ClosedAssembly = 8,

        [Description("Void")]
        [StatusColor("#F44336")] // red
        Void = 9,

        /// <summary>
        /// Cancelled and the four states after it, values 10 to 14, carry a label but no
        /// StatusColor attribute.
        /// </summary>
        [Description("Cancelled")]
        Cancelled = 10,
        [Description("Partially Shipped Out")]
        PartiallyShippedOut = 11,
        [Description("Po Request Created")]
        PoRequestCreated = 12,
        [Description("Ready To Ship")]
        ReadyToShip = 13,
        [Description("Returned")]
        Returned = 14,
    }
}
