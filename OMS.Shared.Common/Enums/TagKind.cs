/*
 * Tag categories labeled by Description and Name attributes; General is 0, the default.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum TagKind
    {
        [Description("General")]
        [Name("General")]
        General = 0,
        [Description("Document")]
        [Name("Document")]
        Document,
        [Description("Route Pickup")]
        [Name("Route Pickup")]
        RoutePickup,
        /// <summary>
        /// Step has a Description but no Name attribute.
        /// </summary>
        [Description("Step")]
        Step,

    }
}
