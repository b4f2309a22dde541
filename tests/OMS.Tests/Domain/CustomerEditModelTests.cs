using OMS.Domain.Models.Customer;
using Xunit;

namespace OMS.Tests.Domain;

/// <summary>
/// The edit copy of a customer carries the settings that the customer editor saves back.
/// </summary>
public class CustomerEditModelTests
{
    [Fact]
    public void Edit_copy_keeps_the_customer_po_requirements()
    {
        var customer = new CustomerFullInfo { Id = 5, CustomerName = "Acme", RequireCustomerPo = true, RequireCustomerPoForOpenOrders = true };

        var edit = customer.ToEditModel();

        Assert.True(edit.RequireCustomerPo);
        Assert.True(edit.RequireCustomerPoForOpenOrders);
    }
}
