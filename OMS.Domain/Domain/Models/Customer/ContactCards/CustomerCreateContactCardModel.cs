/*
 * Carries what is needed to create a contact card: the customer id, a name, a save-immediately
 * flag and the groups.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.Customer.ContactCards
{
    public class CustomerCreateContactCardModel
    {
        public long? CustomerId { get; set; }
        public string Name { get; set; }
        public bool SaveImmediately { get; set; }
        public IList<CustomerContactGroupModel> Groups { get; set; }

        /// <summary>
        /// Lists and debuggers show the card by its name, which is null when unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
