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

    // Read by the code, not declared in the first commit: values continue after the highest.
    Substitute = SubstitutedItems,
    Related = RelatedItems,
    Invoices = InvoiceItems,
    BillOfMaterials = BillOfMaterial,
}
