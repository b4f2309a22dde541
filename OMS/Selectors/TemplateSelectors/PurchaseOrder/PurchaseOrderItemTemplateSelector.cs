/*
 * Picks a purchase order row template from the item's concrete view model type. It falls back to
 * DefaultTemplate when that slot is unset or the item is of another type or null.
 */
using DevExpress.Xpf.Grid;
using OMS.ViewModels.PurchaseOrder.Edit;
using System.Windows;

namespace OMS.Selectors.TemplateSelectors.PurchaseOrder;

public class PurchaseOrderItemTemplateSelector : BaseTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        switch (item)
        {
            case PurchaseOrderGroupItemViewModel:
                {
                    return GroupHeaderTemplate ?? DefaultTemplate;
                }
            case PurchaseOrderGroupSubItemViewModel:
                {
                    return GroupSubItemTemplate ?? DefaultTemplate;
                }
            case PurchaseOrderGroupFooterItemViewModel:
                {
                    return GroupFooterTemplate ?? DefaultTemplate;
                }
            // Grid wrappers are unwrapped to their Row and run through the same switch again, so a
            // wrapper whose Row is null ends in the default case.
            case RowData rowData:
                {
                    return SelectTemplate(rowData.Row, container);
                }
            case GridCellData gridCellData:
                {
                    return SelectTemplate(gridCellData.Row, container);
                }

            default:
                {
                    return DefaultTemplate;
                }
        }
    }
}
