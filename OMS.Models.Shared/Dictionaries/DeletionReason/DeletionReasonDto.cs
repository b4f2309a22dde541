/*
 * Two empty subclasses of NameDescriptionDto give deletion reasons their own detail and list
 * types.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.DeletionReason
{
    public class DeletionReasonDto : NameDescriptionDto
    {
    }

    public class DeletionReasonListItemDto : NameDescriptionDto
    {

    }
}
