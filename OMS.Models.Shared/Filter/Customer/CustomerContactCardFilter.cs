/*
 * Name-based filter for one customer's contact cards, with one bool per kind of document or
 * channel. The request constructor fills in the customer id and four of those flags.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Customer;

public class CustomerContactCardFilter : NameFilter
{
    public CustomerContactCardFilter()
    {
    }

    /// <summary>
    /// A filter for the customer's cards of the documents the request names.
    /// </summary>
    public CustomerContactCardFilter(CustomerContactCardRequest request)
    {
        // Only CustomerId, SaleOrder, ShipOrder, Invoice and Payment are copied. Statements,
        // PaymentLinks and Phone stay false, and no NameFilter member is set here.
        CustomerId = request.CustomerId;
        SaleOrder = request.SaleOrder;
        ShipOrder = request.ShipOrder;
        Invoice = request.Invoice;
        Payment = request.Payment;
    }

    public long CustomerId { get; set; }

    public bool SaleOrder { get; set; }
    
    public bool ShipOrder { get; set; }
    
    public bool Invoice { get; set; }

    public bool Statements { get; set; }

    public bool PaymentLinks { get; set; }

    public bool Payment { get; set; }

    public bool Phone { get; set; }
}
