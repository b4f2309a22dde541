/*
 * Bundles a full contact card with its customer id and group list for an update.
 */
using System.Collections.Generic;

namespace OMS.Domain.Models.Customer.ContactCards
{
    public class UpdateContactCardModel
    {
        public long? CustomerId { get; set; }
        public CustomerContactCardModel ContactCard { get; set; }
        public IList<CustomerContactGroupModel> Groups { get; set; }
    }
}
