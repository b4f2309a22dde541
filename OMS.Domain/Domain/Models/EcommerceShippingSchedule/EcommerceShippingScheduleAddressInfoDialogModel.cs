/*
 * Holds five address fields as plain strings: street address, zip code, city, state and country.
 */
namespace OMS.Domain.Models.EcommerceShippingSchedule
{
    public class EcommerceShippingScheduleAddressInfoDialogModel
    {
        public string Address { get; set; }

        public string ZipCode { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Country { get; set; }
    }
}
