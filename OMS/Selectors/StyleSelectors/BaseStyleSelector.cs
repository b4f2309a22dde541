/*
 * Holds the default style and the per-group-row styles that derived style selectors choose from;
 * XAML sets them.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.Selectors.StyleSelectors;

public class BaseStyleSelector : StyleSelector
{
	public Style DefaultStyle { get; set; }
	public Style GroupHeaderStyle { get; set; }
	public Style GroupSubItemStyle { get; set; }
	public Style GroupFooterStyle { get; set; }
}
