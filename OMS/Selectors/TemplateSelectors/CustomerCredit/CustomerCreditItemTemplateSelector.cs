/*
 * Picks the customer credit row template from the view model's type: group header, sub-item or
 * footer template, each replaced by DefaultTemplate when unset; unmatched items also get
 * DefaultTemplate.
 */
using System.Windows;
using OMS.ViewModels.CustomerCredit.Edit;

namespace OMS.Selectors.TemplateSelectors.CustomerCredit;

public class CustomerCreditItemTemplateSelector : BaseTemplateSelector
{
	public override DataTemplate SelectTemplate(object item, DependencyObject container) => item switch
	{
		CustomerCreditGroupItemViewModel => GroupHeaderTemplate ?? DefaultTemplate,
		CustomerCreditGroupSubItemViewModel => GroupSubItemTemplate ?? DefaultTemplate,
		CustomerCreditGroupFooterItemViewModel => GroupFooterTemplate ?? DefaultTemplate,
		_ => DefaultTemplate
	};
}
