/*
 * What to do with an item whose location is unknown; ItemsNeedingAttention is the zero value, so
 * an unset policy reads as that.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    public enum InventoryCountUnknownLocationPolicy
    {
        [Name("Items Needing Attention")]
        [Description("Items Needing Attention")]
        ItemsNeedingAttention = 0,

        [Name("Find the item")]
        [Description("Ask a counter to search the warehouse for it.")]
        WarehouseSearchSheet = 1,

        [Name("Do not include it")]
        [Description("Leave the item off the count entirely.")]
        DoNotInclude = 2,

        /// <summary>
        /// From FlagForAttention on, the values are explicit and not consecutive (4, then 7 to 11).
        /// Of these members, only Manual and IncludeAtBottom also carry a Name.
        /// </summary>
        [Description("Flag For Attention")]
        FlagForAttention = 4,
        [Description("Queue Find Item")]
        QueueFindItem = 7,
        [Description("Create Search Row")]
        CreateSearchRow = 8,
        [Description("Search Warehouse Wide")]
        SearchWarehouseWide = 9,
        [Description("Manual")]
        [Name("Manual")]
        Manual = 10,
        [Description("Include At Bottom")]
        [Name("Include At Bottom")]
        IncludeAtBottom = 11,
    }
}
