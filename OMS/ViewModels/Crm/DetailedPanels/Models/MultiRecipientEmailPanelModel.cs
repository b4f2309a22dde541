/*
 * Carries what a panel for sending an email to several recipients takes as input: an optional
 * order with its type, a default subject, the email template action, the owners' contacts, whether
 * files may be attached, and untyped extra data.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.View.Email.Models;
using System.Collections.Generic;

namespace OMS.ViewModels.Crm.DetailedPanels.Models
{
    public class MultiRecipientEmailPanelModel
    {
        public long? OrderId { get; set; }
        public BusinessObjectType OrderType { get; set; }
        public string DefaultSubject { get; set; }
        public EmailTemplateActionType EmailTemplateActionType { get; set; }
        public IList<MultiRecipientEmailOwnerContactsModel> OwnerContacts { get; set; }
        public bool CanAttachFiles { get; set; }
        public object AdditionalData { get; set; }
    }
}
