/*
 * Collection activity priority, from Normal at 1 to Urgent at 3. A higher number means more
 * urgent, and 0 is unnamed.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionActivities
{
    public enum CollectionActivityPriority
    {
        [Description("Normal")]
        Normal = 1,

        [Description("High")]
        High = 2,

        [Description("Urgent")]
        Urgent = 3
    }
}
