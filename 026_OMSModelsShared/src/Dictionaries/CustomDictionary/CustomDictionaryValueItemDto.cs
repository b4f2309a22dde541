using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    /// <summary>
    /// One value of a custom dictionary. Read by the QB items upload, not declared in the first
    /// commit.
    /// </summary>
    public class CustomDictionaryValueItemDto : NameDto
    {
        public string Value { get; set; }
    }
}
