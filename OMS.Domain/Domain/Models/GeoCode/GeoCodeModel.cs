/*
 * Holds the city, state, country, postal code and address line of an address as plain strings.
 */
namespace OMS.Domain.Models.GeoCode
{
    public class GeoCodeModel
    {
        public string City { get; set; }

        public string State { get; set; }

        public string Country { get; set; }

        public string PostalCode { get; set; }

        public string AddressLine { get; set; }
    }
}
