/*
 * Choices for how an item is added, each with its label in a Name attribute.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Domain.Enums;

public enum AddItemOption
{
    None,
    [Name("Add New Item")]
    AddNewItem,
    [Name("Add as Misc Item")]
    AddAsMiscItem,
    [Name("Search in Archive")]
    SearchInArchive
}
