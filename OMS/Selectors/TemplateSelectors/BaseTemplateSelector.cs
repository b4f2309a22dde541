/*
 * Holds four optional DataTemplate slots that derived row selectors pick from, with
 * DefaultTemplate as the fallback for any unset slot.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.Selectors.TemplateSelectors;

public class BaseTemplateSelector : DataTemplateSelector
{
    public DataTemplate? DefaultTemplate { get; set; }
    public DataTemplate? GroupHeaderTemplate { get; set; }
    public DataTemplate? GroupSubItemTemplate { get; set; }
    public DataTemplate? GroupFooterTemplate { get; set; }
}
