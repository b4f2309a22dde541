/*
 * Extends the short contact card with document and payment flags, a sharing flag and group
 * entries.
 */
using System;
using System.Collections.Generic;

namespace OMS.Domain.Models.Customer.ContactCards
{
    public class CustomerContactCardModel : CustomerContactCardShortModel
    {
        public CustomerContactCardModel()
        {
            // Every new instance gets a fresh Guid, so each card carries a distinct IdForSave
            // until a caller replaces or clears it.
            IdForSave = Guid.NewGuid();
        }

        public bool ShipOrder { get; set; }
        public bool Invoice { get; set; }
        public bool Statements { get; set; }
        public bool PaymentLinks { get; set; }
        public bool Payment { get; set; }
        public Guid? IdForSave { get; set; }
        public bool ShareBetweenCustomers { get; set; }
        public List<CustomerContactCardGroupInfoModel> GroupInfos { get; set; }
    }
}
