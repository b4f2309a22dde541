using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    /// <summary>
    /// A custom dictionary with the values it offers (or, on an item, the value chosen). Read by
    /// the QB items upload, not declared in the first commit.
    /// </summary>
    public class CustomDictionaryValueDto : CustomDictionaryItemDto
    {
        public IList<CustomDictionaryValueItemDto> AvailableValues { get; set; }
    }
}
