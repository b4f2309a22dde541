/*
 * List form of an attention-needed reason, with the same AvailableInRoutesMobileApp flag as
 * AttentionNeededReasonDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.AttentionNeededReason
{
    public class AttentionNeededReasonListItemDto: NameDescriptionDto
    {
        public bool AvailableInRoutesMobileApp { get; set; }
    }
}
