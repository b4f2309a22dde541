/*
 * Item view tabs with hand-set values that do not follow declaration order; WorkOrders is an alias
 * of WorkOrdersAndSettings, so both equal 13.
 */
namespace OMS.Domain.Enums;

public enum ItemTab
{
    General = 0,
    PricingAndUom = 1,
    ItemVariations = 3,
    Dimentions = 6,
    Barcodes = 9,
    BillOfMaterials = 12,
    WorkOrdersAndSettings = 13,
    WorkOrders = WorkOrdersAndSettings,
    Substitute = 8,
    Related = 7,
    Vendors = 10,
    Customers = 11,
    Warehouses = 14,

    Grouping = 15,
}
