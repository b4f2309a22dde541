/*
 * A named contact group that carries a Guid save id.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Customer.ContactCards
{
    public class CustomerContactGroupDto : NameDto
    {
        public Guid IdForSave { get; set; }
    }
}
