/*
 * Lets XAML use the converter from ExpressionConverter.Instance through markup-extension syntax
 * instead of declaring it as a resource.
 */
using OMS.View.Core.Converters;
using System;
using System.Windows.Markup;

namespace OMS.View.Core.Extensions;

[MarkupExtensionReturnType(typeof(object))]
public class ExpressionConverterExtension : MarkupExtension
{
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return ExpressionConverter.Instance;
    }
}
