using OMS.Models.Shared.Customer;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// The order settings taken over from the customer the order is set up for (free shipping).
/// </summary>
public class SaleOrderSetupViewModel
{
    public SaleOrderSetupViewModel(CustomerShortDto customer)
    {
        Customer = customer;
        FreeShipping = customer?.FreeShipping ?? false;
    }

    public CustomerShortDto Customer { get; }

    public bool FreeShipping { get; set; }

    /// <summary>
    /// A fresh setup for the default customer, which has no settings of its own.
    /// </summary>
    public SaleOrderSetupViewModel CreateWithDefaultCustomer() => new(null);
}
