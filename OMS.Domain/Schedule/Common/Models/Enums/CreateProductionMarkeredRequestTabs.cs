/*
 * Tab identifiers: the first five take implicit values 0 to 4, and the explicit 5 to 8 continue
 * without gaps.
 */
namespace OMS.Schedule.Common.Models.Enums
{
    public enum CreateProductionMarkeredRequestTabs
    {
        ItemList,
        AssignMarker,
        SizeChart,
        MarkerChart,
        TwoDimensionList,

        DimensionGroupPanel = 5,
        ItemListPanel = 6,
        ByItem = 7,
        Default = 8,
    }
}
