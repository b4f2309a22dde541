/*
 * One entry of a contact card's GroupInfos: a name, an optional Guid key and an administrator
 * flag.
 */
using OMS.Domain.Base;
using System;

namespace OMS.Domain.Models.Customer.ContactCards
{
    public class CustomerContactCardGroupInfoModel : NameModel
    {
        public Guid? IdForSave { get; set; }
        public bool IsAdministrator { get; set; }
    }
}
