/*
 * Picks landed-cost add-from row templates: header view models get GroupHeaderTemplate and order
 * items GroupSubItemTemplate, each falling back to DefaultTemplate when unset.
 */
using System.Windows;
using DevExpress.Xpf.Grid;
using OMS.ViewModels.LandedCost.AddFromItem;

namespace OMS.Selectors.TemplateSelectors.LandedCost;

public class LandedCostFromOrderTemplateSelector : BaseTemplateSelector
{
	/// <summary>
	/// Grid RowData and GridCellData wrappers are unwrapped to Row and matched again, so wrapped
	/// rows and bare view models get the same template.
	/// </summary>
	public override DataTemplate SelectTemplate(object item, DependencyObject container) => item switch
	{
		LandedCostAddFromHeaderItemViewModel => GroupHeaderTemplate ?? DefaultTemplate,
		LandedCostAddFromOrderItemViewModel => GroupSubItemTemplate ?? DefaultTemplate,
		RowData rowData => SelectTemplate(rowData.Row, container),
		GridCellData gridCellData => SelectTemplate(gridCellData.Row, container),
		_ => DefaultTemplate
	};
}
