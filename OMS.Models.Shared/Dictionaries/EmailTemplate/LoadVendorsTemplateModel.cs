/*
 * Request for email templates of several vendors, narrowed to one order type and one action type.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Dictionaries.EmailTemplate
{
    public class LoadVendorsTemplateModel
    {
        public IList<long> VendorIds { get; set; }

        public BusinessObjectType OrderType { get; set; }

        public EmailTemplateActionType ActionType { get; set; }
    }
}
