/*
 * Styles landed-cost add-from rows by view model type: headers get GroupHeaderStyle, order items
 * GroupSubItemStyle, others DefaultStyle, with no fallback for unset styles.
 */
using System.Windows;
using OMS.ViewModels.LandedCost.AddFromItem;

namespace OMS.Selectors.StyleSelectors.LandedCost;

public class LandedCostAddFromOrderStyleSelector : BaseStyleSelector
{
	public override Style SelectStyle(object item, DependencyObject container) => item switch
	{
		LandedCostAddFromHeaderItemViewModel => GroupHeaderStyle,
		LandedCostAddFromOrderItemViewModel => GroupSubItemStyle,
		_ => DefaultStyle
	};
}
