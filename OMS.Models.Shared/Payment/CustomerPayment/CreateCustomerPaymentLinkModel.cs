/*
 * Request for creating a customer payment link, either for a customer alone or for a specific
 * order with its number, type, filter JSON, confirmation emails and an optional order id list.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment.CustomerPayment;

public class CreateCustomerPaymentLinkModel
{
    /// <summary>
    /// Customer-only form: chains to the full constructor with null order details,
    /// BusinessObjectType.None and no order ids.
    /// </summary>
    public CreateCustomerPaymentLinkModel(long customerId, string webPortalLink) : this(customerId, webPortalLink, null,
        null, BusinessObjectType.None, null, null, null)
    {
    }

    public CreateCustomerPaymentLinkModel(long customerId, string webPortalLink, long? orderId, string orderNumber,
        BusinessObjectType orderType, string filterJson, string confirmationEmails, IList<long> orderIds = null)
    {
        this.CustomerId = customerId;
        this.WebPortalLink = webPortalLink;
        this.OrderId = orderId;
        this.OrderNumber = orderNumber;
        this.OrderType = orderType;
        this.FilterJson = filterJson;
        this.ConfirmationEmails = confirmationEmails;
        this.OrderIds = orderIds;
    }

    /// <summary>
    /// Leaves every property at its default so that the object can be filled through its setters.
    /// </summary>
    public CreateCustomerPaymentLinkModel()
    {
    }

    public long CustomerId { get; set; }
    public string WebPortalLink { get; set; }
    public long? OrderId { get; set; }
    public string OrderNumber { get; set; }
    public BusinessObjectType OrderType { get; set; }
    public string FilterJson { get; set; }
    public string ConfirmationEmails { get; set; }
    public IList<long> OrderIds { get; set; }
}
