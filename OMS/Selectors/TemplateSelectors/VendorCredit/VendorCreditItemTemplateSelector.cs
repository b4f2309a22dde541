/*
 * Picks a vendor credit row template from the view model type. It returns the header, sub item or
 * footer slot, or DefaultTemplate when that slot is unset.
 */
using DevExpress.Xpf.Grid;
using OMS.ViewModels.VendorCredit.Edit;
using System.Windows;

namespace OMS.Selectors.TemplateSelectors.VendorCredit;

public class VendorCreditItemTemplateSelector : BaseTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        switch (item)
        {
            case VendorCreditGroupItemViewModel:
                {
                    return GroupHeaderTemplate ?? DefaultTemplate;
                }
            case VendorCreditGroupSubItemViewModel:
                {
                    return GroupSubItemTemplate ?? DefaultTemplate;
                }
            case VendorCreditGroupFooterItemViewModel:
                {
                    return GroupFooterTemplate ?? DefaultTemplate;
                }
            // No grid wrapper is unwrapped here, so the item must arrive as the view model itself;
            // anything else, null included, gets DefaultTemplate.
            default:
                {
                    return DefaultTemplate;
                }
        }
    }
}
