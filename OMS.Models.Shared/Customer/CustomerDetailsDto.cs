using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Customer;

namespace OMS.Models.Shared.Customer;

/// <summary>
/// A customer with its type and invoice address, loaded to start an order for it.
/// </summary>
public class CustomerDetailsDto : NameDto
{
    public CustomerTypeDto Type { get; set; }

    public CustomerAddressDto InvoiceAddress { get; set; }
}
