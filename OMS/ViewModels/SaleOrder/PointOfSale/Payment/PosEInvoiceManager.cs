using System.Threading.Tasks;
using OMS.Domain.Models.Customer;
using OMS.Remote.Services.Customer;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// Electronic invoicing at the point of sale: an invoice needs a real customer, so a customer
/// entered with the order (work in progress) is created before payment.
/// </summary>
public class PosEInvoiceManager
{
    private readonly CustomerService _customerService;

    public PosEInvoiceManager(CustomerService customerService)
    {
        _customerService = customerService;
    }

    /// <summary>
    /// Creates the order's work-in-progress customer, if it has one, and makes it the order's
    /// customer.
    /// </summary>
    public async Task CreateNewCustomerIfWIPExistsAsync(PointOfSaleViewModel viewModel)
    {
        var wipCustomer = viewModel.Model?.WipCustomer;
        if (wipCustomer == null)
        {
            return;
        }

        var result = await _customerService.Save(new CustomerEditModel { CustomerName = wipCustomer.Name });
        var customerId = result?.Customer?.Id;
        if (customerId == null)
        {
            return;
        }

        viewModel.SelectedCustomer = await _customerService.LoadById(customerId.Value);
        viewModel.Model.WipCustomer = null;
    }
}
