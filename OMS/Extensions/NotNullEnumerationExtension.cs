/*
 * Supplies an enum type's values to XAML as a list of EnumerationMember items, each pairing the
 * value with its DescriptionAttribute text or, if it has none, its name. The type passed in must
 * be an enum or a Nullable enum. The list holds only the defined values, with no null entry.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Markup;
using OMS.View.Core.Extensions;
using OMS.Resources;

namespace OMS.Extensions
{
    public class NotNullEnumerationExtension : MarkupExtension
    {
        private Type _enumType;

        public NotNullEnumerationExtension(Type enumType)
        {
            // A null type is rejected before the setter runs.
            EnumType = enumType ?? throw new ArgumentNullException(nameof(enumType));
        }

        public Type EnumType
        {
            get { return _enumType; }
            // Rejects a non-enum type with an ArgumentException carrying a resource message.
            private set
            {
                if (_enumType == value)
                    return;

                // A Nullable enum type is accepted by checking its underlying type, and the
                // underlying type is what is stored.
                Type enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (!enumType.IsEnum)
                    throw new ArgumentException(Dictionary.v_invalidEnumType);

                _enumType = enumType;
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Values come in the order Enum.GetValues returns them, and a new list is built on
            // every call.
            return Enum.GetValues(EnumType)
                .Cast<object>()
                .Select(enumValue => new EnumerationMember{
                    Value = enumValue,
                    Description = GetDescription(enumValue)}).ToList<EnumerationMember>(); 
        }

        private string GetDescription(object enumValue)
        {
            // Looks up the field named by the value's ToString and reads its first
            // DescriptionAttribute, if any.
            var descriptionAttribute = EnumType
            .GetField(enumValue.ToString())
            .GetCustomAttributes(typeof(DescriptionAttribute), false)
            .FirstOrDefault() as DescriptionAttribute;

            return descriptionAttribute != null
                ? descriptionAttribute.Description
                : enumValue.ToString();
        }
    }
}
