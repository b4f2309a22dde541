/*
 * Describes an e-commerce invoice row on top of BaseDto. It holds two separate receipt and error
 * trails: LastReceivedDate, ErrorMessageDate and ErrorMessage, and the channel's
 * LastChannelInvoiceReceivedDate with ChannelErrorMessage.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Ecommerce;
using OMS.Shared.Common.Enums.Invoice;
using System;

namespace OMS.Models.Shared.Dashboard.ECommerce;

public class DashboardECommerceInvoiceDetailModel : BaseDto
{
    public string Number { get; set; }
    /// <summary>
    /// This field is not nullable, so an unset value is DateTime.MinValue rather than null.
    /// </summary>
    public DateTime InvoiceDate { get; set; }
    public InvoiceType Type { get; set; }
    public string CustomerPO { get; set; }
    public decimal Total { get; set; }
    public ECommerceInvoiceStatus ECommerceInvoiceStatus { get; set; }
    public DateTime? LastReceivedDate { get; set; }
    public DateTime? ErrorMessageDate { get; set; }
    public string ErrorMessage { get; set; }
    public DateTime? LastChannelInvoiceReceivedDate { get; set; }
    public string ChannelErrorMessage { get; set; }
}
