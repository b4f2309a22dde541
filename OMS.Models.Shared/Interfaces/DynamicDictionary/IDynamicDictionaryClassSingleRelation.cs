using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Interfaces.DynamicDictionary;

/// <summary>Dynamic Dictionary Class single relation
/// Allow to get single Dynamic Dictionary Class.
/// </summary>
public interface IDynamicDictionaryClassSingleRelation : IDynamicDictionaryBaseRelation
{
    /// <summary>Dynamic Dictionary Class.
    /// Class` id must be present in model or in table, depends on used Implementations.
    /// </summary>
    public NameDescriptionDto DynamicDictionaryClass { get; set; }
}
