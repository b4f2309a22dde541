/*
 * Selects landed-cost add-to row templates, giving duty and tariff rows separate templates, unlike
 * the matching style selector.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using OMS.ViewModels.LandedCost.AddToItem;

namespace OMS.Selectors.TemplateSelectors.LandedCost;

public class LandedCostAddToOrderTemplateSelector : DataTemplateSelector
{
	public DataTemplate DefaultTemplate { get; set; }
	public DataTemplate GroupHeaderTemplate { get; set; }
	/// <summary>
	/// Duty and tariff rows each have their own template property here, so the two kinds can be
	/// laid out differently.
	/// </summary>
	public DataTemplate GroupDutyItemTemplate { get; set; }
	public DataTemplate GroupTariffItemTemplate { get; set; }

	/// <summary>
	/// RowData and GridCellData are unwrapped to their Row and matched again; an unset template, an
	/// unknown item or a null Row yields DefaultTemplate.
	/// </summary>
	public override DataTemplate SelectTemplate(object item, DependencyObject container) => item switch
	{
		LandedCostAddToOrderHeaderItemViewModel => GroupHeaderTemplate ?? DefaultTemplate,
		LandedCostAddToOrderDutyItemViewModel => GroupDutyItemTemplate ?? DefaultTemplate,
		LandedCostAddToOrderTariffItemViewModel => GroupTariffItemTemplate ?? DefaultTemplate,
		RowData rowData => SelectTemplate(rowData.Row, container),
		GridCellData gridCellData => SelectTemplate(gridCellData.Row, container),
		_ => DefaultTemplate
	};
}
