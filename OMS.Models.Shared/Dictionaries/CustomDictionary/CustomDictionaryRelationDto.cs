/*
 * A BaseDto that carries one object's custom dictionary values through IContainsCustomDictionary
 * and IIdModel.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    public class CustomDictionaryRelationDto : BaseDto, IContainsCustomDictionary, IIdModel
    {
        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    }
}
