/*
 * Age ranges, in days, for inventory aging reports, with Name giving each range's label. None is
 * the zero value and has an empty label.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Reports.Enums;

public enum InventoryAging
{
    [Name("")]
    None,

    [Name("1 - 30")]
    From1To30,

    [Name("31 - 60")]
    From31To60,

    [Name("61 - 90")]
    From61To90,

    [Name("91 - 120")]
    From91To120,

    [Name("121 - 180")]
    From121To180,

    [Name("181 - 365")]
    From181To365,

    [Name("> 365")]
    Over365
}
