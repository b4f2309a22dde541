/*
 * E-commerce listing states with descriptions and hex status colors. None shows an empty
 * description and is the zero default.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Ecommerce;

public enum ECommerceListingState
{
    [Description("")]
    [StatusColor("#757575")]
    None = 0,

    [Description("Draft")]
    [StatusColor("#F57C00")]
    Draft = 1,

    [Description("Publish")]
    [StatusColor("#4CAF50")]
    Publish = 2,

}
