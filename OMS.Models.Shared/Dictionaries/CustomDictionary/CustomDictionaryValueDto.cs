using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    /// <summary>
    /// A custom dictionary with the values it offers (or, on an item, the value chosen).
    /// </summary>
    public class CustomDictionaryValueDto : CustomDictionaryItemDto
    {
        public IList<CustomDictionaryValueItemDto> AvailableValues { get; set; }
    }
}
