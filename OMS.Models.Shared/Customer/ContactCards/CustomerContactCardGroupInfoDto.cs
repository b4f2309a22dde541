/*
 * A named contact group as attached to a card, with a Guid save id and an administrator flag.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Customer.ContactCards
{
    public class CustomerContactCardGroupInfoDto : NameDto
    {
        public Guid IdForSave { get; set; }
        public bool IsAdministrator { get; set; }
    }
}
