/*
 * Routing directions with None as 0; Pickup is 1 and DropOff is 2, each labeled alike in
 * Description and Name.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum RoutingDirection
    {
        [Description("None")]
        [Name("None")]
        None = 0,
        [Description("Pickup")]
        [Name("Pickup")]
        Pickup,
        [Description("Drop-off")]
        [Name("Drop-off")]
        DropOff
    }
}
