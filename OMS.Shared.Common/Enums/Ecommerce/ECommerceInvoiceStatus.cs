/*
 * E-commerce invoice send states, each with a display name and a hex status color. WaitingToBeSent
 * is the zero default.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Ecommerce;

public enum ECommerceInvoiceStatus
{
    [Name("Waiting To Be Sent")]
    [StatusColor("#F57C00")]
    WaitingToBeSent = 0,

    [Name("Sent")]
    [StatusColor("#4CAF50")]
    Sent = 1,

    [Name("Rejected")]
    [StatusColor("#F44336")]
    Rejected = 2,
}
