/*
 * Holds one contact's name, title, phones and email, a CustomerId, and boolean flags. It is
 * referenced from OrderAddressDto.ShipContact and shared, not copied, by that class's copy
 * constructor.
 */
namespace OMS.Shared.Common.Models.Address
{
    public class ShipContactDto
    {
        public long? Id { get; set; }

        public string ContactName { get; set; }

        public string Title { get; set; }

        public string Phone { get; set; }

        public string Mobile { get; set; }

        public string Email { get; set; }

        public bool SaleOrder { get; set; }

        public bool ShipOrder { get; set; }

        public bool Invoice { get; set; }

        public bool Statements { get; set; }

        public bool PaymentLinks { get; set; }

        public bool ShareBetweenCustomers { get; set; }

        public long? CustomerId { get; set; }
    }
}
