/*
 * Ordering state of a customer for a brand, with a description and a hex status color per value.
 * NeverOrdered is the zero default.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Crm.Brand;

public enum BrandCustomerOrderStatus
{
    [Description("Never Ordered")]
    [StatusColor("#757575")]
    NeverOrdered = 0,

    [Description("Open Order")]
    [StatusColor("#2196F3")]
    OpenOrder = 1,

    [Description("Ordered")]
    [StatusColor("#4CAF50")]
    Ordered = 2,
}
