/*
 * Returns custom dictionaries plus size and color lists; Sizes and Colors have no initializer and
 * stay null unless set.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;

namespace OMS.Models.Shared.Item.Item;

public class CopyItemDimensionsToDictionaryResultModel : BaseDto, IContainsCustomDictionary
{
    public IList<CustomDictionaryOrderValueModel>? CustomDictionaries { get; set; }

    public List<NameDescriptionDto> Sizes { get; set; }

    public List<NameDescriptionDto> Colors { get; set; }
}
