using System;
using OMS.Utils.Helpers;

namespace OMS.Attributes
{
    /// <summary>
    /// Reads the properties the range rules name on the model.
    /// </summary>
    internal static class RangeValues
    {
        /// <summary>
        /// No name: the given value. A name that is not a property of the model throws with the
        /// given text.
        /// </summary>
        public static object Read(string propertyName, object model, object value, string invalidPropertyText)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return value;
            }

            var property = MemberHelper.GetProperty(propertyName, model);
            if (property == null)
            {
                throw new Exception(RuleMessages.InvalidProperty(invalidPropertyText, propertyName, model));
            }

            return property.GetValue(model, null);
        }
    }
}
