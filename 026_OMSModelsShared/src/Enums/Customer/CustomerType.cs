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

    [Name("Point Of Sale")] PointOfSale = 3,
    [Name("On Sale")] OnSale = PointOfSale,

    // Read by the code under other names: Normal customers and e-commerce (ECP) ones.
    Normal = Customer,
    Ecommerce = Ecp,
    EcpCustomer = Ecp,
}
