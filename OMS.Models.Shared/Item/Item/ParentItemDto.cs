/*
 * Describes an item as a node in a parent and child item tree, with its type, level, root and
 * ancestry ids. It also records whether the item was first added as a dimension item and whether
 * it is in use. TypeName gives a readable type label that is computed and not serialized.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Helpers;

namespace OMS.Models.Shared.Item.Item;

public class ParentItemDto : NameDto
{
    public ItemType Type { get; set; }

    public string Description { get; set; }

    public long? ParentId { get; set; }

    /// <summary>
    /// Indicates that it was initially added as a dimension item.
    /// </summary>
    public bool IsDimensionItem { get; set; }

    public int Level { get; set; }

    public long? RootId { get; set; }

    public string DisplayName { get; set; }

    public string Ids { get; set; }

    /// <summary>
    /// Starts as an empty list, so readers need no null check unless a caller assigns null.
    /// </summary>
    public List<long> TreeIds { get; set; } = [];

    public bool IsInUse { get; set; }

    /// <summary>
    /// Reads the display name attribute of the Type enum value; kept out of JSON as it is derived.
    /// </summary>
    [JsonIgnore]
    public string TypeName
    {
        get { return AttributeHelper.GetDisplayName<ItemType>(Type); }
    }
}
