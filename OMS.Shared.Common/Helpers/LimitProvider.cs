using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace OMS.Shared.Common.Helpers
{
    /// <summary>
    /// The longest text a model's property takes, read from its StringLength or MaxLength
    /// attribute; a property with neither takes any length.
    /// </summary>
    public static class LimitProvider
    {
        public static int Limit(Type modelType, string propertyName)
        {
            var property = modelType.GetProperty(propertyName);
            var stringLength = property?.GetCustomAttribute<StringLengthAttribute>();
            if (stringLength != null)
            {
                return stringLength.MaximumLength;
            }

            var maxLength = property?.GetCustomAttribute<MaxLengthAttribute>();
            return maxLength?.Length ?? int.MaxValue;
        }
    }
}
