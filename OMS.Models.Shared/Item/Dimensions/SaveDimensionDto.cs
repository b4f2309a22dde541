/*
 * Carries one dimension's save settings: the chosen value ids, its position, an optional naming
 * position, and several flags, where only NamingOrder may be left null.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Interfaces.Dimension;

namespace OMS.Models.Shared.Item.Dimensions;

public class SaveDimensionDto : BaseDto, IItemDimensionModel
{
    public bool IsTableDimension { get; set; }
    public IList<long> Values { get; set; }
    public int Order { get; set; }
    public int? NamingOrder { get; set; }
    public bool DefaultMainDimension { get; set; }
    public bool DefaultSecondaryDimension { get; set; }
    public bool AddDimensionBeforePrefix { get; set; }
}
