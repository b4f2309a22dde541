/*
 * Chooses how an inventory overview orders categories: none, alphabetical or priority.
 */
namespace OMS.Shared.Common.Enums;

public enum InventoryOverviewCategorySortMode
{
    None        = 0,
    Alphabetical = 1,
    Priority    = 2
}
