/*
 * Chooses templates for item shipping order rows by view model type: group header, sub-item or
 * footer, each falling back to DefaultTemplate when unset, as does any other item.
 */
using System.Windows;
using OMS.ViewModels.ItemShippingOrder.Edit;

namespace OMS.Selectors.TemplateSelectors.ItemShippingOrder;

public class ItemShippingOrderTemplateSelector : BaseTemplateSelector
{
	public override DataTemplate SelectTemplate(object item, DependencyObject container) => item switch
	{
		ItemShippingOrderGroupItemViewModel => GroupHeaderTemplate ?? DefaultTemplate,
		ItemShippingOrderGroupSubItemViewModel => GroupSubItemTemplate ?? DefaultTemplate,
		ItemShippingOrderGroupFooterItemViewModel => GroupFooterTemplate ?? DefaultTemplate,
		_ => DefaultTemplate
	};
}
