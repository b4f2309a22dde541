/*
 * Pairs an edited contact card with a list of groups returned as new alongside it.
 */
using System.Collections.Generic;

namespace OMS.Domain.Models.Customer.ContactCards
{
    public class CustomerContactCardEditResult
    {
        public CustomerContactCardModel ContactCard { get; set; }
        public IList<CustomerContactGroupModel> NewGroups { get; set; }
    }
}
