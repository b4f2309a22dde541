/*
 * Picks a row template from the group interface the item implements. DefaultTemplate is used when
 * the matching slot is unset, or when the item matches nothing, null included. The grid wrappers
 * RowData and GridCellData are unwrapped to their Row and selected again.
 */
using DevExpress.Xpf.Grid;
using OMS.ViewModels.Core.Groups;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Selectors.TemplateSelectors;

public class GroupTemplateSelector : BaseTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        // The first matching case wins, so an item that implements several group interfaces is
        // treated as a header before a sub item, and a sub item before a footer.
        switch (item)
        {
            case IGroupHeaderItem:
                {
                    return GroupHeaderTemplate ?? DefaultTemplate;
                }
            case IGroupSubItem:
                {
                    return GroupSubItemTemplate ?? DefaultTemplate;
                }
            case IGroupFooterItem:
                {
                    return GroupFooterTemplate ?? DefaultTemplate;
                }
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
