using System.Collections.Generic;
using OMS.Models.Shared.Base;
namespace OMS.Models.Shared.Interfaces.DynamicDictionary
{
    /// <summary>
    /// Интерфейс описывающий отношение Dictionary - DictionaryItem
    /// </summary>
    public interface IDynamicDictionaryItemRelation : IDynamicDictionaryBaseRelation
    {
        /// <summary>
        /// Список элементов словаря
        /// </summary>
        List<NameDescriptionDto> DynamicDictionaryItems { get; set; }
    }
}
