/*
 * Carries one customer contact card: contact details, boolean flags for sale orders, ship orders,
 * invoices, statements, payment links and payments, the card's groups and a sharing flag.
 */
using OMS.Models.Shared.Base;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Customer.ContactCards
{
    public class CustomerContactCardDto : BaseDto
    {
        public long? CustomerId { get; set; }
        public string ContactName { get; set; }
        public string Title { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }

        public bool SaleOrder { get; set; }
        public bool ShipOrder { get; set; }
        public bool Invoice { get; set; }
        public bool Statements { get; set; }
        public bool PaymentLinks { get; set; }
        public bool Payment { get; set; }

        public IList<CustomerContactCardGroupInfoDto> CustomerContactGroups { get; set; }
        public Guid? IdForSave { get; set; }

        public bool ShareBetweenCustomers { get; set; }
        /// <summary>
        /// Returns ContactName, so lists and bindings that show the object display the contact's
        /// name.
        /// </summary>
        public override string ToString()
        {
            return ContactName;
        }
    }
}
