/*
 * Tabs of a sale order item's additional information, at implicit values 0 to 4.
 */
namespace OMS.Domain.Enums;

public enum SOItemAdditionalInfoTabs
{
    SubstitutedItems,
    RelatedItems,
    InvoiceItems,
    BillOfMaterial,
    Expenses,
}
