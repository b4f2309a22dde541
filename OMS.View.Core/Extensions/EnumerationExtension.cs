/*
 * Builds a XAML-bindable list of enum members. Each member pairs a value with display text taken
 * from its Description attribute, optionally followed by an AdditionalDescription in parentheses.
 * The constructor validates the enum type. ProvideValue then filters values by zero, by a
 * comma-separated skip list and by the Ignore attribute, and can prepend an empty member and sort
 * by integer value. The result is a List of EnumerationMember, suited to an ItemsSource that uses
 * Value and Description paths.
 */
using System.Windows.Markup;
using System;
using System.Linq;
using System.Collections.Generic;
using OMS.Resources;
using System.ComponentModel;
using OMS.Shared.Common.Attributes;
using Dictionary = OMS.Resources.Dictionary;

namespace OMS.View.Core.Extensions;

public class EnumerationExtension : MarkupExtension
{
    private Type _enumType;

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        var enumValues = Enum.GetValues(EnumType);
        var excludeValues = new List<int>();
        if (!string.IsNullOrWhiteSpace(SkipValues))
        {
            // Tokens that do not parse are dropped silently, and int.TryParse tolerates
            // surrounding spaces, so "2, 5" excludes both 2 and 5.
            var vals = SkipValues.Split(",", StringSplitOptions.RemoveEmptyEntries);
            foreach (var val in vals)
            {
                if (int.TryParse(val, out var res))
                {
                    excludeValues.Add(res);
                }
            }
        }
        // Distinct collapses aliased names that share a value into one entry, since boxed enum
        // values compare by value. A member is dropped if it is zero while SkipZero is set, if it
        // is listed in SkipValues, or if its field carries IgnoreAttribute.
        var res2 = enumValues.Cast<object>().Distinct().Where(enumValue => !(((int)enumValue == 0 && SkipZero) || excludeValues.Contains((int)enumValue) ||
                                                     EnumType.GetField(enumValue.ToString()).GetCustomAttributes(typeof(IgnoreAttribute),
                                                         false).FirstOrDefault() != null)).Select(enumValue => new EnumerationMember
                                                     {
                                                         Value = enumValue,
                                                         Description = GetValue(enumValue)
                                                     }).ToList();
        if (IncludeNull)
        {
            // The empty member has a null Value and a null Description, and sits first to stand
            // for no selection.
            res2.Insert(0, new EnumerationMember());
        }
        if (SortByIntValue)
        {
            // Sorting runs after the empty member is added; its null Value sorts first.
            res2 = res2.OrderBy(x => x.Value == null ? int.MinValue : (int) x.Value).ToList();
        }
        return res2;
    }

    /// <summary>
    /// Example: description "A" with additional description "B" yields "A (B)", while an empty or
    /// missing additional description leaves just "A".
    /// </summary>
    private string GetValue(object enumValue)
    {
        var result = GetDescription(enumValue);
        if (UseAdditionalDescription)
        {
            var additionalDescription = GetAdditionalDescription(enumValue);
            if (!string.IsNullOrEmpty(additionalDescription))
            {
                result += $" ({additionalDescription})";
            }
        }
        return result;
    }

    private string GetDescription(object enumValue)
    {
        var descriptionAttribute = EnumType.GetField(enumValue.ToString())
                                           .GetCustomAttributes(typeof(DescriptionAttribute), false)
                                           .FirstOrDefault() as DescriptionAttribute;
        // Falls back to the member name when no DescriptionAttribute is present.
        return descriptionAttribute == null ? enumValue.ToString() : descriptionAttribute.Description;
    }

    private string GetAdditionalDescription(object enumValue)
    {
        return EnumType.GetField(enumValue.ToString())
                       .GetCustomAttributes(typeof(AdditionalDescriptionAttribute), false)
                       .FirstOrDefault() is not AdditionalDescriptionAttribute additionalDescriptionAttribute ? null :
                   additionalDescriptionAttribute.Value;
    }

    /// <summary>
    /// Defaults to true, so lists carry the empty first entry unless XAML turns it off.
    /// </summary>
    public bool IncludeNull { get; set; } = true;

    public EnumerationExtension(Type enumType)
    {
        // EnumType is required. A null type fails here at once, while a non-enum type fails in the
        // setter.
        EnumType = enumType ?? throw new ArgumentNullException("enumType");
    }

    public bool SkipZero { get; set; }

    public string SkipValues { get; set; }
    public bool UseAdditionalDescription { get; set; }

    public bool SortByIntValue { get; set; }

    public Type EnumType
    {
        get
        {
            return _enumType;
        }
        private set
        {
            if (_enumType == value)
            {
                return;
            }

            // A nullable enum type is accepted, and its underlying type is what gets stored in
            // the field.
            var enumType = Nullable.GetUnderlyingType(value) ?? value;
            if (!enumType.IsEnum)
            {
                throw new ArgumentException(Dictionary.v_invalidEnumType);
            }
            _enumType = enumType;
        }
    }
}

/// <summary>
/// One list entry: Value holds the boxed enum value, or null for the empty member, and Description
/// holds the text to display.
/// </summary>
public class EnumerationMember
{
    public string Description { set; get; }

    public object Value { set; get; }
}
