/*
 * Carries an entity's custom field values and custom dictionary values as two lists, meeting both
 * container interfaces so shared code can read or fill them.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;

namespace OMS.Models.Shared.Dictionaries
{
    public class CustomColumnsDto : BaseDto, IContainsCustomFields, IContainsCustomDictionary
    {
        public IList<CustomFieldValueModel> CustomFields { get; set; }
        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    }
}
