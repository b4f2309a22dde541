/*
 * Search criteria for email templates by name, subject, business object types, action type and
 * template type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Filter
{
    public class EmailTemplateFilter : NameFilter
    {
        public string Subject { get; set; }

        /// <summary>
        /// The filter carries two forms at once: this list, and the single obsolete OrderType below
        /// that the attribute directs callers away from.
        /// </summary>
        public IList<BusinessObjectType> OrderTypes { get; set; }

        [Obsolete("Left for web and android, please use 'OrderTypes' instead.")]
        public BusinessObjectType? OrderType { get; set; }

        public EmailTemplateActionType? ActionType { get; set; }
        public EmailTemplateType? Type { get; set; }
    }
}
