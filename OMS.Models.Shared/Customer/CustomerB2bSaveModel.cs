/*
 * Carries the fields for saving a B2B customer: name parts, email, an optional sales tax item id
 * and a single CustomerAddressDto as its address.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer;

public class CustomerB2bSaveModel : BaseDto
{
    public string CustomerName { get; set; }
    public string FirstName { get; set; }
    public string MiddleName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public long? SaleTaxItemId { get; set; }

    public CustomerAddressDto Address { get; set; }
}
