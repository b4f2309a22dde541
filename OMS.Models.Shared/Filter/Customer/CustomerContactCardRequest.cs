namespace OMS.Models.Shared.Filter.Customer;

/// <summary>
/// Which of a customer's contact cards are asked for: those for the documents flagged here.
/// </summary>
public class CustomerContactCardRequest
{
    public CustomerContactCardRequest()
    {
    }

    public CustomerContactCardRequest(CustomerContactCardRequest request)
    {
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

    public bool Payment { get; set; }
}
