/*
 * Basic address as settable strings: country, street address, state, city, zip and phone.
 */
namespace OMS.Shared.Common.Models.Address;

public interface IAddress
{
    string Country { get; set; }
    string Address { get; set; }
    string State { get; set; }
    string City { get; set; }
    string Zip { get; set; }
    string Phone { get; set; }
}
