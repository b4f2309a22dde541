/*
 * A custom field offered for use, adding a required flag to NameDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    public class AvailableCustomFieldDto : NameDto
    {
        public bool IsRequired { get; set; }
    }
}
