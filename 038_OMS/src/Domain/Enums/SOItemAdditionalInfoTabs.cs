namespace OMS.Domain.Enums;

/// <summary>
/// Tabs shown for a sales order item.
/// </summary>
public enum SOItemAdditionalInfoTabs
{
    SubstitutedItems,
    RelatedItems,
    InvoiceItems,
    BillOfMaterial,
    Expenses,

    Substitute = SubstitutedItems,
    Related = RelatedItems,
    Invoices = InvoiceItems,
    BillOfMaterials = BillOfMaterial,
}
