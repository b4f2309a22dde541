/*
 * Markup extension that yields the boxed Boolean true, for typed bool values in XAML.
 */
using System;
using System.Windows.Markup;

namespace OMS.View.Core.Extensions;

public class TrueExtension : MarkupExtension
{
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return true;
    }
}
