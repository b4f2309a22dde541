/*
 * Styles landed-cost add-to rows: headers get GroupHeaderStyle, duty and tariff rows share
 * GroupSubItemStyle, others DefaultStyle; an unset style is returned as null.
 */
using System.Windows;
using OMS.ViewModels.LandedCost.AddToItem;

namespace OMS.Selectors.StyleSelectors.LandedCost;

public class LandedCostAddToOrderStyleSelector : BaseStyleSelector
{
	public override Style SelectStyle(object item, DependencyObject container) => item switch
	{
		LandedCostAddToOrderHeaderItemViewModel => GroupHeaderStyle,
		LandedCostAddToOrderDutyItemViewModel or LandedCostAddToOrderTariffItemViewModel => GroupSubItemStyle,
		_ => DefaultStyle
	};
}
