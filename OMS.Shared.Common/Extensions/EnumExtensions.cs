/*
 * Reads metadata attributes from enum members through reflection, finding the field whose name
 * equals the value's ToString(). A value that is not a single named member, such as a combination
 * of flags or an undefined number, finds no field, so the lookup methods return their fallback.
 * GetEnumFlagDescription builds on GetEnumDescription to list the set flags as comma-joined text,
 * with optional per-member override texts.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Extensions
{
    public static class EnumExtensions
    {
        public static string GetEnumFlagDescription<T>(this T enumObj, params KeyValuePair<T, string>[] overrideNames) where T : Enum
        {                                                                              
            var result = string.Empty;
            var values = Enum.GetValues(enumObj.GetType());
            // Enum.GetValues is sorted by unsigned value, and index 0 (the lowest member) is
            // skipped; a zero member would otherwise always match, since HasFlag with zero is
            // true. Members that are themselves combinations also match when all their bits are
            // set, so they appear alongside their parts.
            for (var i = 1; i < values.Length; i++)
            {
                var enumFlag = (Enum)values.GetValue(i);
                if (enumObj.HasFlag(enumFlag))
                {
                    var overrideText = overrideNames != null && overrideNames.Any(x => x.Key.Equals(enumFlag))
                        ? overrideNames.First(x => x.Key.Equals(enumFlag)).Value
                        : null;
                    // An override counts only when its text is not blank; otherwise the member's
                    // description is used.
                    var calculatedValue = !string.IsNullOrWhiteSpace(overrideText) ? overrideText : enumFlag.GetEnumDescription();

                    if (string.IsNullOrEmpty(result))
                        result = calculatedValue;
                    else
                        result += ", " + calculatedValue;
                }
            }

            return result;
        }

        public static string GetEnumDescription(this Enum enumObj)
        {
            var fieldInfo = enumObj?.GetType().GetField(enumObj.ToString());

            if (fieldInfo == null)
            {
                return null;
            }

            var attributes = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

            // Without a DescriptionAttribute the member name from ToString() is returned.
            return attributes.FirstOrDefault() is not DescriptionAttribute attribute ? enumObj.ToString() : attribute.Description;
        }

        public static string GetEnumName(this Enum enumObj)
        {
            var fieldInfo = enumObj?.GetType().GetField(enumObj.ToString());

            if (fieldInfo == null)
            {
                return null;
            }

            var attributes = fieldInfo.GetCustomAttributes(typeof(NameAttribute), false);

            return attributes.FirstOrDefault() is not NameAttribute attribute ? enumObj.ToString() : attribute.Name;
        }

        public static int GetEnumOrder(this Enum enumObj)
        {
            var fieldInfo = enumObj?.GetType().GetField(enumObj.ToString());

            if (fieldInfo == null)
            {
                return 0;
            }

            var attributes = fieldInfo.GetCustomAttributes(typeof(OrderAttribute), false);
            // 0 is the fallback both for an unmatched value and for a member without
            // OrderAttribute.
            return attributes.FirstOrDefault() is not OrderAttribute attribute ? 0 : attribute.Order;
        }


        public static string GetEnumColor(this Enum enumObj)
        {
            if (enumObj == null)
                return null;
            
            var fieldInfo = enumObj.GetType().GetField(enumObj.ToString());
            if (fieldInfo == null)
            {
                return null;
            }

            var attributes = fieldInfo.GetCustomAttributes(typeof(StatusColorAttribute), false);
            if (attributes.FirstOrDefault() is StatusColorAttribute attribute)
            {
                return attribute.StatusColor;
            }

            // Unlike the lookups above, a named member without StatusColorAttribute throws, so
            // each member of an enum passed here needs the attribute.
            throw new ArgumentNullException("Color attribute not set");
        }

        public static bool GetCanBeSelected(this Enum enumObj)
        {
            if (enumObj == null)
                return true;
            
            var fieldInfo = enumObj.GetType().GetField(enumObj.ToString());
            if (fieldInfo == null)
            {
                return true;
            }

            var attributes = fieldInfo.GetCustomAttributes(typeof(CanBeSelectedAttribute), false);
            if (attributes.FirstOrDefault() is CanBeSelectedAttribute attribute)
            {
                return attribute.CanBeSelected;
            }

            // A named member without CanBeSelectedAttribute throws, while a null or unmatched
            // value gives true.
            throw new ArgumentNullException("Can be selected attribute not set");
        }
    }
}
