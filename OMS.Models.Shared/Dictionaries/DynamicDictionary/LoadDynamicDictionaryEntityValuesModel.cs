/*
 * Request for dynamic dictionary values of several entities of one business object type, limited
 * to the listed dictionary types.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.DynamicDictionary
{
    public class LoadDynamicDictionaryEntityValuesModel
    {
        public BusinessObjectType EntityType { get; set; }

        public IList<long> EntityIds { get; set; }

        public IList<DynamicDictionaryType> Types { get; set; }
    }
}
