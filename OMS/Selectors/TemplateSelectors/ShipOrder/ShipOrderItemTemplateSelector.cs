/*
 * Picks a ship order row template from the view model type. Group items map to GroupHeaderTemplate
 * and sub items to GroupSubItemTemplate, with DefaultTemplate for unset slots and for everything
 * else.
 */
using DevExpress.Xpf.Grid;
using OMS.ViewModels.ShipOrders.Edit;
using System.Windows;

namespace OMS.Selectors.TemplateSelectors.ShipOrder;

public class ShipOrderItemTemplateSelector : BaseTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        switch (item)
        {
            case ShipOrderGroupItemViewModel:
                {
                    return GroupHeaderTemplate ?? DefaultTemplate;
                }
            case ShipOrderGroupSubItemViewModel:
                {
                    return GroupSubItemTemplate ?? DefaultTemplate;
                }
            // Only EditGridCellData is unwrapped here, and its Row goes back through the switch;
            // any other wrapper gets DefaultTemplate.
            case EditGridCellData cellData:
                {
                    return SelectTemplate(cellData.Row, container);
                }
            default:
                {
                    return DefaultTemplate;
                }
        }
    }
}
