/*
 * Adds the AvailableInRoutesMobileApp flag to NameDescriptionDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.AttentionNeededReason
{
    public class AttentionNeededReasonDto: NameDescriptionDto
    {
        public bool AvailableInRoutesMobileApp { get; set; }

    }
}
