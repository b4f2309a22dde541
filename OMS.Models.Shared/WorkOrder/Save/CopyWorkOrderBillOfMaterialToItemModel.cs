namespace OMS.Models.Shared.WorkOrder.Save;

/// <summary>
/// Request to copy an item's components into a work order bill of materials at the given quantity.
/// </summary>
public class CopyWorkOrderBillOfMaterialToItemModel
{
    /// <summary>
    /// Составные компоненты товара которые надо скопировать
    /// </summary>
    public long ItemId { get; set; }
    /// <summary>
    /// Количество компонента
    /// </summary>
    public decimal Qty { get; set; }
    /// <summary>
    /// BOM с которым нужно скопировать составные компоненты указанного товара
    /// </summary>
    public IList<SaveWorkOrderBillOfMaterialContract> BillOfMaterials { get; set; }
}
