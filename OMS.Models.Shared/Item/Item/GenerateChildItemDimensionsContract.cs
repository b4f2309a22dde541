using OMS.Models.Shared.Item.Dimensions;

namespace OMS.Models.Shared.Item.Item;

/// <summary>
/// Dimensions of a parent item and the child item dimensions to generate from them.
/// </summary>
public class GenerateChildItemDimensionsContract
{
    public long ItemId { get; set; }

    public IList<SaveDimensionDto> Dimensions { get; set; }

    public IList<SaveChildItemDimensionDto> ChildDimensions { get; set; }

    /// <summary>
    /// Flag indicates that item description - should contains information about Size and Color
    /// </summary>
    public bool UpdateItemDescription { get; set; }
}
