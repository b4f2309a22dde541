/*
 * Picks a sale order row template from the item's view model type. The group item, sub item and
 * footer each map to their own slot, and DefaultTemplate covers unset slots, null and other types.
 */
using DevExpress.Xpf.Grid;
using OMS.ViewModels.SaleOrder.Edit;
using System.Windows;

namespace OMS.Selectors.TemplateSelectors.SaleOrder;

public class SaleOrderItemTemplateSelector : BaseTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        switch (item)
        {
            case SaleOrderGroupItemViewModel:
                {
                    return GroupHeaderTemplate ?? DefaultTemplate;
                }
            case SaleOrderGroupSubItemViewModel:
                {
                    return GroupSubItemTemplate ?? DefaultTemplate;
                }
            case SaleOrderGroupItemFooterViewModel:
                {
                    return GroupFooterTemplate ?? DefaultTemplate;
                }
            // RowData and GridCellData are DevExpress grid objects rather than view models, so
            // their Row is passed through the same switch to reach a view model case.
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
