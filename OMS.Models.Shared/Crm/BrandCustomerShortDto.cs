using OMS.Models.Shared.Customer;

namespace OMS.Models.Shared.Crm;

/// <summary>
/// A customer as seen from one brand: the short customer record with its supplier account for
/// that brand.
/// </summary>
public class BrandCustomerShortDto : CustomerShortDto
{
    public BrandSupplierAccountDto? BrandSupplierAccount { get; set; }
}
