/*
 * Picks a WPF data template for a step view model. SimpleItemStepViewModel gets SimpleTemplate,
 * ItemVariableStepViewModel gets ItemVariationTemplate, and any other item gets null.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Measurements.ViewModels;


namespace OMS.Measurements.Selectors;

public class StepTemplateSelector : DataTemplateSelector
{
    public DataTemplate SimpleTemplate { get; set; }
    public DataTemplate ItemVariationTemplate { get; set; }
    
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // The checks run in this order, so an object matching both types gets SimpleTemplate.
        if (item is SimpleItemStepViewModel)
        {
            return SimpleTemplate;
        }

        if (item is ItemVariableStepViewModel)
        {
            return ItemVariationTemplate;
        }
        
        // The null-forgiving operator only silences the nullable warning; callers still receive
        // null.
        return null!;
    }
}
