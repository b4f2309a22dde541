using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Dictionaries;

/// <summary>
/// How a category stands to the others. Read by the QB items upload, not declared in the first
/// commit; the server sends the value with each category.
/// </summary>
public enum CategoryRelationshipType
{
    [Description(" ")]
    None = 0,
}
