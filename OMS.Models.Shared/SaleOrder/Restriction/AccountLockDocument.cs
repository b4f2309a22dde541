/*
 * Documents an account lock can apply to. None is the zero value and has an empty name and
 * description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public enum AccountLockDocument
{
    [Name(""),
     Description("")]
    None,

    [Name("Order Entry"),
     Description("Order Entry")]
    OrderEntry,

    [Name("Shipping"),
     Description("Shipping")]
    Shipping,
}
