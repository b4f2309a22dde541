/*
 * Styles each row by the group interface its item implements; an unset role style, or an item
 * matching no interface, falls back to DefaultStyle.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.ViewModels.Core.Groups;

namespace OMS.Selectors.StyleSelectors;

public class GroupStyleSelector : BaseStyleSelector
{
	public override Style SelectStyle(object item, DependencyObject container) => item switch
	{
		IGroupHeaderItem => GroupHeaderStyle ?? DefaultStyle,
		IGroupSubItem => GroupSubItemStyle ?? DefaultStyle,
		IGroupFooterItem => GroupFooterStyle ?? DefaultStyle,
		_ => DefaultStyle
	};
}
