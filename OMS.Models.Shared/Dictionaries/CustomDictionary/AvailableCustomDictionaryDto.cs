/*
 * A custom dictionary offered for use, adding a required flag and a code to NameIndexDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    public class AvailableCustomDictionaryDto : NameIndexDto
    {
        public bool IsRequired { get; set; }
        public string Code { get; set; }
    }
}
