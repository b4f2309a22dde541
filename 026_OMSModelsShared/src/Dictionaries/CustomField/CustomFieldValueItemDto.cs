using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    /// <summary>
    /// One of the values a custom field offers. Read by the QB items upload, not declared in the
    /// first commit.
    /// </summary>
    public class CustomFieldValueItemDto : NameDto
    {
    }
}
