/*
 * Reject reason with a name from its base and a free-text description.
 */
using OMS.Models.Shared.Base;

namespace OMS.Quoting.Models.QuoteRejectReason
{
    public class QuoteRejectReasonDto : NameDto
    {
        public string Description { get; set; }
    }
}
