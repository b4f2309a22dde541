/*
 * Holds per-card flags for sending email and text, linked to a card by an optional numeric id or
 * by a Guid.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Domain.Models.Customer.ContactCards
{
    public class CustomerContactCardEmailSettingModel : IdModel
    {
        public long? CustomerContactCardId { get; set; }
        public Guid CustomerContactCardIdForSave { get; set; }
        public bool SendEmail { get; set; }
        public bool SendText { get; set; }
    }
}
