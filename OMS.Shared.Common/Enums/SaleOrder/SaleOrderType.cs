/*
 * Names the kinds of sales document. SaleOrder, Estimate, PointOfSale, ChangeOrder, Rate and
 * OrderRateQuote carry both a Name and a Description with the same text. The other members carry
 * only a Description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder;

/// <summary>
/// Kind of sales document. Name and Description carry the same text.
/// </summary>
public enum SaleOrderType
{
    [Name("Sales Order")]
    [Description("Sales Order")]
    SaleOrder = 0,
    
    [Name("Estimate")]
    [Description("Estimate")]
    Estimate = 1,
    
    /// <summary>
    /// PointOfSale displays as "POS", a shorter text than its member name.
    /// </summary>
    [Name("POS")]
    [Description("POS")]
    PointOfSale = 2,
    
    [Name("Change Order")]
    [Description("Change Order")]
    ChangeOrder = 3,
    /// <summary>
    /// Values 4 and 6 have no member. After Credit (7) the numbering jumps to Quote (17), leaving 8
    /// to 16 unused.
    /// </summary>
    [Description("Proposal")]
    Proposal = 5,

    [Description("Credit")]
    Credit = 7,
    /// <summary>
    /// Quote (17), EstimatedQuote (27) and SaleQuote (33) are separate values, each with its own
    /// text.
    /// </summary>
    [Description("Quote")]
    Quote = 17,
    [Description("Sale")]
    Sale = 18,
    [Name("Rate")]
    [Description("Rate")]
    Rate = 19,
    [Name("Order Rate Quote")]
    [Description("Order Rate Quote")]
    OrderRateQuote = 20,
    [Description("E Commerce")]
    ECommerce = 21,
    [Description("Transfer")]
    Transfer = 22,
    [Description("Backorder")]
    Backorder = 23,
    [Description("Appointment")]
    Appointment = 24,
    [Description("Default")]
    Default = 25,
    [Description("Multi Transaction")]
    MultiTransaction = 26,
    [Description("Estimated Quote")]
    EstimatedQuote = 27,
    [Description("Goods")]
    Goods = 28,
    [Description("Pickup Order")]
    PickupOrder = 29,
    [Description("Sale Order Project")]
    SaleOrderProject = 30,
    [Description("Order")]
    Order = 31,
    [Description("Post")]
    Post = 32,
    [Description("Sale Quote")]
    SaleQuote = 33,
    [Description("Draft")]
    Draft = 34,
}
