/*
 * Wraps an enum value for binding and builds its display text, StringValue, from an override text,
 * the enum's name or description, and format arguments. Changing any of these three inputs raises
 * a change notice for StringValue.
 */
using MireDex.Client.ViewModels;
using OMS.Shared.Common.Extensions;
using System;
using System.Linq.Expressions;

namespace OMS.ViewModels.Core.Base
{
    public class EnumValueViewModel<T> : NotificationObject where T: Enum
    {
        private T _enumValue;
        private object[] _valueArgs;
        private string _overrideTextValue;

        public T EnumValue
        {
            get => _enumValue;
            set
            {
                // A non-blank OverrideValue hides the enum value, so StringValue is re-announced
                // only when no override is set.
                if (SetProperty(() => EnumValue, ref _enumValue, value) && string.IsNullOrWhiteSpace(OverrideValue))
                    RaisePropertyChanged(() => StringValue);
            }
        }
        public object[] ValueArgs
        {
            get => _valueArgs;
            set
            {
                _valueArgs = value;
                RaisePropertyChanged(() => StringValue);
            }
        }
        public string OverrideValue
        {
            get => _overrideTextValue;
            set
            {
                _overrideTextValue = value;
                RaisePropertyChanged(() => StringValue);
            }
        }
        public string StringValue
        {
            get
            {
                var textValue = string.IsNullOrWhiteSpace(OverrideValue) ? EnumValue.GetEnumName() : OverrideValue;
                // If the enum name comes back blank, the description is used instead.
                if (string.IsNullOrWhiteSpace(textValue))
                    textValue = EnumValue.GetEnumDescription();
                // A null ValueArgs becomes an empty array. For example, the text "{0} left" with
                // ValueArgs [3] gives "3 left".
                return string.Format(textValue, ValueArgs ?? new object[0]);
            }
        }


    }
}
