/*
 * Groups email templates under the id of the owner they belong to.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Dictionaries.EmailTemplate;

namespace OMS.Models.Shared.Customer
{
    public class OwnerTemplates
    {
        public long OwnerId { get; set; }
        public IList<EmailTemplateDto> Templates { get; set; }
    }
}
