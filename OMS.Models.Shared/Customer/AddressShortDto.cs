/*
 * Holds a customer name and two address lines as plain settable properties.
 */
namespace OMS.Models.Shared.Customer;

public class AddressShortDto
{
    public string CustomerName { get; set; }
    public string AddressLine1 { get; set; }
    public string AddressLine2 { get; set; }
}
