/*
 * Per-contact-card switches for email and text sending, keyed by both the card's nullable long id
 * and a Guid save id.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Customer.ContactCards
{
    public class CustomerContactCardEmailSettingDto: BaseDto
    {
        public long? CustomerContactCardId { get; set; }
        public Guid CustomerContactCardIdForSave { get; set; }

        public bool SendEmail { get; set; }

        public bool SendText { get; set; }

    }
}
