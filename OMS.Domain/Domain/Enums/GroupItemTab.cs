/*
 * Tabs of the group item view: bill of materials and category.
 */
namespace OMS.Domain.Enums;

public enum GroupItemTab
{
    BillOfMaterials,
    Category
}
