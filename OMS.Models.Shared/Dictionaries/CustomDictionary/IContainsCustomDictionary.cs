/*
 * Contract for an IIdModel that also carries a list of custom dictionary values.
 */
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Shared.Common.Models;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    public interface IContainsCustomDictionary : IIdModel
    {
        IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
    }
}
