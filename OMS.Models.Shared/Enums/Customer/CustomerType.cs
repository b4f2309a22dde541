/*
 * Kinds of customer record, labelled by Name attribute and valued 0 to 3.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Enums.Customer;

public enum CustomerType
{
    [Name("Customer")] Customer,
    [Name("Vendor")] Vendor,
    [Name("ECP")] Ecp,

    [Name("On Sale")] OnSale = 3,
}
