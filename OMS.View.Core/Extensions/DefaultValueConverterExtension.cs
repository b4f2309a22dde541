/*
 * A XAML markup extension that supplies the converter returned by
 * StaticMethodsOfConverters.GetValueTypeConverter for the configured source and target types.
 */
using System.Windows.Markup;
using OMS.View.Core.Converters;
using OMS.View.Core.Helpers;


namespace OMS.View.Core.Extensions;

[MarkupExtensionReturnType(typeof(DefaultValueConverter))]
public class DefaultValueConverterExtension : MarkupExtension
{
    public Type SourceType { get; set; }

    public Type TargetType { get; set; }
    
    public bool IsWithNoExceptions { get; set; }

    public DefaultValueConverterExtension(){}

    /// <summary>
    /// Positional XAML arguments give the target type first and the source type second.
    /// </summary>
    public DefaultValueConverterExtension(Type targetType, Type sourceType) : this(targetType)
    {
        SourceType = sourceType;
    }

    public DefaultValueConverterExtension(Type targetType) : this()
    {
        TargetType = targetType;
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        return StaticMethodsOfConverters.GetValueTypeConverter(SourceType, TargetType);
    }
}
