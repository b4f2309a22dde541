/*
 * Groups quote requests into buckets, with labels and hex colors for Open, Closed and ReSchedule.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.QuoteRequest
{
    public enum QuoteRequestBucket
    {
        /// <summary>
        /// All (-1) and None (-2) lie outside 0 to 2, so default(QuoteRequestBucket) is Open, not
        /// None.
        /// </summary>
        [Description("")]
        All = -1,
        
        [Attributes.StatusColor("#2196F3")]
        [Description("Open")]
        Open = 0,
        [Attributes.StatusColor("#4CAF50")]
        [Description("Closed")]
        Closed = 1,
        [Attributes.StatusColor("#F44336")]
        [Description("Re-schedule")]
        ReSchedule = 2,
        [Description("None")]
        None = -2,
    }
}
