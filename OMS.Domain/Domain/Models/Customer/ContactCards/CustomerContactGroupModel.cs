/*
 * A named contact group with an optional Guid key.
 */
using OMS.Domain.Base;
using System;

namespace OMS.Domain.Models.Customer.ContactCards
{
    public class CustomerContactGroupModel : NameModel
    {
        public Guid? IdForSave { get; set; }
    }
}
