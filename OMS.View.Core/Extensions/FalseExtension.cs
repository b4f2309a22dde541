/*
 * Markup extension that yields the boxed Boolean false, for typed bool values in XAML.
 */
using System;
using System.Windows.Markup;

namespace OMS.View.Core.Extensions;

public class FalseExtension : MarkupExtension
{
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return false;
    }
}
