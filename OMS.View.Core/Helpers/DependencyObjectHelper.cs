/*
 * Finds the bindings set on a WPF element. It lists the element's properties through
 * MarkupWriter's markup view and then asks BindingOperations for each property's binding.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Markup.Primitives;

namespace OMS.View.Core.Helpers;

public static class DependencyObjectHelper
{
    /// <summary>
    /// Dependency properties come first, then attached properties not already listed, and only
    /// properties that actually hold a binding reach the result.
    /// </summary>
    public static List<BindingBase> GetBindingObjects(object element)
    {
        List<BindingBase> result = new List<BindingBase>();
        List<DependencyProperty> properties = new List<DependencyProperty>();
        properties.AddRange(GetDependencyProperties(element));
        foreach (var attachedProperty in GetAttachedProperties(element))
        {
            // An attached property can also appear in the dependency-property list, and this check
            // stops its binding from being added twice.
            if (!properties.Contains(attachedProperty))
            {
                properties.Add(attachedProperty);
            }
        }

        foreach (var property in properties)
        {
            BindingBase bindingBase = BindingOperations.GetBindingBase(element as DependencyObject, property);
            if (bindingBase != null)
            {
                result.Add(bindingBase);
            }
        }
        return result;
    }

    public static List<DependencyProperty> GetDependencyProperties(object element)
    {
        List<DependencyProperty> result = new List<DependencyProperty>();
        MarkupObject markupObject = MarkupWriter.GetMarkupObjectFor(element);
        foreach (MarkupProperty property in markupObject.Properties)
        {
            if (property.DependencyProperty != null)
            {
                result.Add(property.DependencyProperty);
            }
        }
        return result;
    }

    public static List<DependencyProperty> GetAttachedProperties(object element)
    {
        List<DependencyProperty> result = new List<DependencyProperty>();
        MarkupObject markupObject = MarkupWriter.GetMarkupObjectFor(element);
        foreach (MarkupProperty property in markupObject.Properties)
        {
            if (property.IsAttached)
            {
                // Unlike GetDependencyProperties, this adds DependencyProperty without a null
                // check, relying on attached markup properties having one.
                result.Add(property.DependencyProperty);
            }
        }
        return result;
    }
}
