/*
 * Maps bill rows to header, sub-item or footer templates by view model type, using DefaultTemplate
 * when that template is unset or the type is unknown.
 */
using System.Windows;
using OMS.ViewModels.Bill.Edit;

namespace OMS.Selectors.TemplateSelectors.Bill;

public class BillItemTemplateSelector : BaseTemplateSelector
{
	public override DataTemplate SelectTemplate(object item, DependencyObject container) => item switch
	{
		BillGroupItemViewModel => GroupHeaderTemplate ?? DefaultTemplate,
		BillGroupSubItemViewModel => GroupSubItemTemplate ?? DefaultTemplate,
		BillGroupFooterItemViewModel => GroupFooterTemplate ?? DefaultTemplate,
		_ => DefaultTemplate
	};
}
