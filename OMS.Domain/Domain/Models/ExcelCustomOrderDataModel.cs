/*
 * Groups the item custom fields, the available custom dictionaries and a starting column name, as
 * a typed counterpart of CustomOrderDataModel.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;

namespace OMS.Domain.Models
{
    public class ExcelCustomOrderDataModel
    {
        public IList<ShortCustomFieldDto> ItemsCustomFields { get; set; }

        public IList<AvailableCustomDictionaryDto> ItemsCustomDictionaries { get; set; }

        public string StartColumnName { get; set; }
    }
}
