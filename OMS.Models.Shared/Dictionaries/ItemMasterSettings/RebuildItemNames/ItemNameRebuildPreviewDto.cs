/*
 * Previews a rename of one item, showing its current and proposed name and description next to any
 * problems, each with a type and an optional colliding item.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings.RebuildItemNames;

public class ItemNameRebuildPreviewDto
{
    public long ItemId { get; set; }

    public string CurrentName { get; set; }
    public string CurrentDescription { get; set; }

    public string NewName { get; set; }
    public string NewDescription { get; set; }

    public IList<ItemNameRebuildProblemDto> Problems { get; set; } = new List<ItemNameRebuildProblemDto>();
}

public class ItemNameRebuildProblemDto
{
    public ItemNameRebuildProblemType Type { get; set; }

    public long? CollidingItemId { get; set; }
    public string CollidingItemName { get; set; }

    /// <summary>
    /// Blocking unless the type is None or FieldBecameEmpty, so an emptied field is reported but
    /// does not block.
    /// </summary>
    public bool IsBlocking => this.Type != ItemNameRebuildProblemType.None &&
                              this.Type != ItemNameRebuildProblemType.FieldBecameEmpty;
}
