using System.Collections.Generic;

namespace OMS.Models.Shared.Interfaces.DynamicDictionary;

/// <summary>Dynamic Dictionary base relation
/// Allow to get basic field for Dynamic Dictionary relation.
/// </summary>
public interface IDynamicDictionaryBaseRelation
{
    /// <summary>Dynamic Dictionary ID
    /// This ID depends of used Dynamic Dictionary.
    /// </summary>
    public long? Id { get; set; }
}
