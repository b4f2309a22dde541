using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Dictionaries;

/// <summary>
/// How a category stands to the others. The server sends the value with each category.
/// </summary>
public enum CategoryRelationshipType
{
    [Description(" ")]
    None = 0,
}
