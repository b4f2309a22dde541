/*
 * Buckets for grouping assembly orders. Values 0 through 8 repeat the names and numbers of
 * AssemblyOrderStatus, with an extra All bucket.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.AssemblyOrder
{
    public enum AssemblyOrderBucket
    {
        /// <summary>
        /// All is -1, so it cannot collide with any status value.
        /// </summary>
        [Description("All")]
        All = -1,

        [Description("Quote")]
        Quote = 0,

        [Description("Pending PO")]
        PendingPO = 1,

        [Description("In Process")]
        InProcess = 2,

        [Description("Ready to Production")]
        ReadyToProduction = 3,

        [Description("In Production")]
        InProduction = 4,

        [Description("Partial Received")]
        PartialReceived = 5,

        [Description("Received")]
        Received = 6,

        [Description("Closed")]
        Closed = 7,

        [Description("Void")]
        Void = 8,
    }
}
