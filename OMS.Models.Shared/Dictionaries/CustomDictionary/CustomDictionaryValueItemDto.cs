using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    /// <summary>
    /// One value of a custom dictionary.
    /// </summary>
    public class CustomDictionaryValueItemDto : NameDto
    {
        public string Value { get; set; }
    }
}
