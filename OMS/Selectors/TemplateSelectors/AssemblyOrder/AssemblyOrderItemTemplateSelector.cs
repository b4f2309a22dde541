/*
 * Chooses each assembly order row's template by view model type (group header, sub-item or
 * footer); an unset template, or any other item, falls back to DefaultTemplate.
 */
using System.Windows;
using OMS.ViewModels.AssemblyOrder.Edit;

namespace OMS.Selectors.TemplateSelectors.AssemblyOrder;

public class AssemblyOrderItemTemplateSelector : BaseTemplateSelector
{
	public override DataTemplate SelectTemplate(object item, DependencyObject container) => item switch
	{
		AssemblyOrderGroupItemViewModel => GroupHeaderTemplate ?? DefaultTemplate,
		AssemblyOrderGroupSubItemViewModel => GroupSubItemTemplate ?? DefaultTemplate,
		AssemblyOrderGroupItemFooterViewModel => GroupFooterTemplate ?? DefaultTemplate,
		_ => DefaultTemplate
	};
}
