using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    /// <summary>
    /// One of the values a custom field offers.
    /// </summary>
    public class CustomFieldValueItemDto : NameDto
    {
    }
}
