/*
 * Default delivery date for new orders: none, today or tomorrow.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums;

public enum DefaultDeliveryDate
{
    [Description("")] None,
    [Description("Today")] Today,
    [Description("Tomorrow")] Tomorrow
}
