/*
 * Who a public page shows as preparer. Values are pinned to 0–2, and Name matches Description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.SaleOrder.Questions;

public enum PublicPagePreparedByType
{
    [Name("User"),
     Description("User")]
    User = 0,
    [Name("Sales Rep"),
     Description("Sales Rep")]
    SalesRep = 1,
    [Name("Sales Rep and User"),
     Description("Sales Rep and User")]
    SalesRepAndUser = 2,
}
