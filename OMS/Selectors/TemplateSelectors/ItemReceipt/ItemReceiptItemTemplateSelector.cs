/*
 * Picks item receipt row templates by view model type, falling back to DefaultTemplate when a
 * template is unset.
 */
using System.Windows;
using DevExpress.Xpf.Grid;
using OMS.ViewModels.ItemReceipt.Edit;

namespace OMS.Selectors.TemplateSelectors.ItemReceipt;

public class ItemReceiptItemTemplateSelector : BaseTemplateSelector
{
	/// <summary>
	/// Grid wrappers (RowData, GridCellData) are unwrapped to their Row and matched again, so a
	/// wrapped receipt row gets its usual template; a null Row lands on DefaultTemplate.
	/// </summary>
	public override DataTemplate SelectTemplate(object item, DependencyObject container) => item switch
	{
		ItemReceiptGroupItemViewModel => GroupHeaderTemplate ?? DefaultTemplate,
		ItemReceiptGroupSubItemViewModel => GroupSubItemTemplate ?? DefaultTemplate,
		ItemReceiptGroupFooterItemViewModel => GroupFooterTemplate ?? DefaultTemplate,

		RowData rowData => SelectTemplate(rowData.Row, container),
		GridCellData gridCellData => SelectTemplate(gridCellData.Row, container),

		_ => DefaultTemplate
	};
}
