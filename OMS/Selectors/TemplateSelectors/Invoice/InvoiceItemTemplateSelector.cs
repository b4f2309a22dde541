/*
 * Selects invoice row templates by view model type, header, sub-item or footer, and falls back to
 * DefaultTemplate for unset templates and unrecognised items.
 */
using System.Windows;
using OMS.ViewModels.Invoice.Edit;

namespace OMS.Selectors.TemplateSelectors.Invoice;

public class InvoiceItemTemplateSelector : BaseTemplateSelector
{
	public override DataTemplate SelectTemplate(object item, DependencyObject container) => item switch
	{
		InvoiceGroupItemViewModel => GroupHeaderTemplate ?? DefaultTemplate,
		InvoiceGroupSubItemViewModel => GroupSubItemTemplate ?? DefaultTemplate,
		InvoiceGroupFooterItemViewModel => GroupFooterTemplate ?? DefaultTemplate,
		_ => DefaultTemplate
	};
}
