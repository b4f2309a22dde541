/*
 * How an action task ends: returned to collection (1) or closed without return (2). There is no
 * zero member, so the default value is unnamed.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionActivities
{
    public enum ActionTaskResolution
    {
        [Description("Returned to collection")]
        ReturnedToCollection = 1,

        [Description("Closed without returning")]
        ClosedWithoutReturn = 2
    }
}
