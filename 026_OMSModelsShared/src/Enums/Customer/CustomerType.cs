using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Enums.Customer;

/// <summary>
/// Kind of party. Name holds the printed label.
/// </summary>
public enum CustomerType
{
    [Name("Customer")] Customer,
    [Name("Vendor")] Vendor,
    [Name("ECP")] Ecp,

    // Read by the code, not declared in the first commit: values continue after the highest.
    [Name("Point Of Sale")] PointOfSale = 3,
    [Name("On Sale")] OnSale = 4,

    // Read by the code under other names: Normal customers and e-commerce (ECP) ones.
    Normal = Customer,
    Ecommerce = Ecp,
    EcpCustomer = Ecp,
}
