/*
 * Collection activity states: Draft at 0, which is also the enum default, then Completed and
 * Cancelled.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionActivities
{
    public enum CollectionActivityStatus
    {
        [Description("Draft")]
        Draft = 0,

        [Description("Completed")]
        Completed = 1,

        [Description("Cancelled")]
        Cancelled = 2
    }
}
