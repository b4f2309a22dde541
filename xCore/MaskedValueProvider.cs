/*
 * Supplies masked values for one sensitive property or field during JSON serialization, and writes
 * incoming values unchanged on deserialization. GetValue reads the raw value through reflection
 * and picks a masking path by the member's declared type. String arrays are masked element by
 * element, dictionaries entry by entry, dates are cut to their year, and anything else is masked
 * as a string. Settings come from the member's SensitiveDataAttribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Serialization;

namespace xCore;

/// <summary>
/// Overrides the default value provider to mask the property value if the property is marked as needing to be masked.
/// Since our SensitiveData attribute isn't a standard serialization attribute (like
/// JsonIgnore or XmlIgnore), we can't configure the serializer to ignore it normally,
/// so we use a custom value provider to do our masking.
/// </summary>
public class MaskedValueProvider : IValueProvider
{
    /// <summary>
    /// Expected to be a PropertyInfo or FieldInfo. Every accessor branches on which one it is.
    /// </summary>
    private MemberInfo _targetProperty;

    public MaskedValueProvider(MemberInfo targetProperty)
    {
        _targetProperty = targetProperty;
    }

    /// <summary>
    /// Writes the value unmasked. Members that are neither property nor field are silently skipped.
    /// </summary>
    public void SetValue(object target, object value)
    {
        if (_targetProperty is PropertyInfo)
        {
            ((PropertyInfo)_targetProperty).SetValue(target, value, null);
        }
        else if (_targetProperty is FieldInfo)
        {
            ((FieldInfo)_targetProperty).SetValue(target, value);
        }
    }

    private Type MemberType
    {
        get
        {
            if (_targetProperty is PropertyInfo) return ((PropertyInfo)_targetProperty).PropertyType;
            if (_targetProperty is FieldInfo) return ((FieldInfo)_targetProperty).FieldType;
            throw new InvalidOperationException("Target property must be a Property or a Field");
        }
    }

    /// <summary>
    /// Reads the raw, unmasked value from target. The masking helpers call it as this[target].
    /// </summary>
    [IndexerName("MemberValue")]
    private object this[object target]
    {
        get
        {
            if (_targetProperty is PropertyInfo) return ((PropertyInfo)_targetProperty).GetValue(target, null);
            if (_targetProperty is FieldInfo) return ((FieldInfo)_targetProperty).GetValue(target);

            throw new InvalidOperationException("Target property must be a Property or a Field");
        }
    }

    /// <summary>
    /// A date becomes the first day of its year at midnight, and a null nullable date becomes the
    /// first day of DateTime.MinValue's year. Any exception is logged and replaced by the string
    /// "[Error while masking]", including a member that is neither property nor field. So the
    /// member's output type can change, but serialization still finishes.
    /// </summary>
    public object GetValue(object target)
    {
        try
        {
            // Cast to the actual attribute type so we can get attribute values
            SensitiveDataAttribute sensitiveAttribute = (SensitiveDataAttribute)(_targetProperty.GetCustomAttributes(SensitiveDataAttribute.CachedType, false).FirstOrDefault() ?? new SensitiveDataAttribute());

            // The attribute falls back to a default instance when the member has none. Only string
            // arrays take this path; arrays of other types fall through to MaskAsString.
            if (MemberType.IsArray && MemberType.GetElementType() == xCore.TypeCache.String.Type)
            {
                return MaskArray(target, sensitiveAttribute);
            }
            else if (MemberType == xCore.TypeCache.solvodexDictionary.Type)
            {
                return MaskDictionary(target, sensitiveAttribute);
            }
            else if (typeof(IDictionary).IsAssignableFrom(MemberType))
            {
                return MaskDictionary(target, sensitiveAttribute);
            }
            else if (xCore.TypeCache.Date.Type.IsAssignableFrom(MemberType) || (MemberType.IsGenericType &&
                MemberType.GetGenericTypeDefinition() == typeof(Nullable<>) &&
                MemberType.GenericTypeArguments[0] == xCore.TypeCache.Date.Type))
            {
                // Test for null Date values
                return new DateTime(Convert.ToDateTime(this[target] ?? DateTime.MinValue).Year, 1, 1);
            }
            else
            {
                return MaskAsString(target, sensitiveAttribute);
            }
        }
        catch (Exception ex)
        {
            modLogger.Logger.LogException(ex);
            return "[Error while masking]";
        }
    }

    /// <summary>
    /// Uses MaskData with the attribute's MaskType when one is set. Otherwise length decides:
    /// "abcde" (5 characters) goes to MaskString(value, 0) and "abcdef" (6) to MaskString(value, 1,
    /// 4). Exceptions are logged and rethrown to GetValue.
    /// </summary>
    private object MaskAsString(object target, SensitiveDataAttribute sensitiveAttribute)
    {
        try
        {
            string inputValue = this[target].Nz("");
            string maskedValue = "";

            if (sensitiveAttribute?.MaskType.IsNotNullOrEmpty() == true)
            {
                maskedValue = xMask.MaskData(sensitiveAttribute?.MaskType, inputValue, false, false);
            }
            else
            {
                maskedValue = inputValue.Length > 5 ? xMask.MaskString(inputValue, 1, 4) : xMask.MaskString(inputValue, 0);
            }

            return maskedValue;
        }
        catch (Exception ex)
        {
            modLogger.Logger.LogException(ex);
            throw;
        }
    }

    /// <summary>
    /// Returns a new Dictionary&lt;string, object&gt; in place of the original, which is left as it
    /// is. String values are masked as in MaskAsString and solvodexDictionary values go through the
    /// matching xMask.MaskData overload. Any other value is copied as is. A null member value
    /// throws in the foreach and ends in GetValue's placeholder.
    /// </summary>
    private object MaskDictionary(object target, SensitiveDataAttribute sensitiveAttribute)
    {
        try
        {
            Dictionary<string, object> maskedDictionary = new Dictionary<string, object>();

            IDictionary targetDictionary = (IDictionary)this[target];
            // Counts every key in enumeration order, masked or not, and supplies the suffix for
            // masked keys.
            int i = 0;

            // Iterate through the dictionary keys
            foreach (object key in targetDictionary.Keys)
            {
                string keyValue = key.ToString();
                // Test if dictionary keys are to be masked
                if (sensitiveAttribute?.MaskDictionaryKeys == true)
                {
                    // Test again to see if the key mask type is non-empty
                    if (sensitiveAttribute?.MaskKeyType.IsNotNullOrEmpty() == true)
                    {
                        // Different keys can mask to the same text, and Dictionary.Add throws on a
                        // duplicate. The position suffix, as in "(0)" and "(1)", keeps such keys
                        // apart.
                        keyValue = xMask.MaskData(sensitiveAttribute?.MaskKeyType, keyValue, false, false);
                    }
                    else
                    {
                        keyValue = keyValue.Length > 5 ? xMask.MaskString(keyValue, 1, 4) : xMask.MaskString(keyValue, 0);
                    }
                    // If the key value is masked, have to add the index of this key
                    keyValue = $"{keyValue}({i})";
                }

                // Test if the value is an embedded dictionary or not
                object dictValue = targetDictionary[key];
                if (dictValue is string)
                {
                    if (sensitiveAttribute?.MaskType.IsNotNullOrEmpty() == true)
                    {
                        maskedDictionary.Add(keyValue, xMask.MaskData(sensitiveAttribute?.MaskType, dictValue.ToString(), false, false));
                    }
                    else
                    {
                        maskedDictionary.Add(keyValue,
                                             dictValue.ToString().Length > 5
                                                ? xMask.MaskString(dictValue.ToString(), 1, 4)
                                                : xMask.MaskString(dictValue.ToString(), 0));
                    }
                }
                else if (dictValue is solvodexDictionary)
                {
                    maskedDictionary.Add(keyValue, xMask.MaskData((solvodexDictionary)dictValue, false, false));
                }
                else
                {
                    maskedDictionary.Add(keyValue, dictValue);
                }
                // Increment the dictionary key index
                i += 1;
            }

            return maskedDictionary;
        }
        catch (Exception ex)
        {
            modLogger.Logger.LogException(ex);
            throw;
        }
    }

    /// <summary>
    /// A null array returns null, so JSON shows null rather than a masked value. Otherwise the
    /// result keeps the input's length and order, and on the default path a null element goes to
    /// MaskString("", 0).
    /// </summary>
    private object MaskArray(object target, SensitiveDataAttribute sensitiveAttribute)
    {
        try
        {
            string[] targetArray = (string[])this[target];

            if (targetArray == null) return null;
            List<string> maskedIndividuals = new List<string>();

            targetArray.ToList().ForEach(s =>
            {
                if (sensitiveAttribute?.MaskType.IsNotNullOrEmpty() == true)
                {
                    maskedIndividuals.Add(xMask.MaskData(sensitiveAttribute?.MaskType, s, false, false));
                }
                else
                {
                    maskedIndividuals.Add((s ?? "").Length > 5 ? xMask.MaskString(s, 1, 4) : xMask.MaskString(s ?? "", 0));
                }
            });

            return maskedIndividuals.ToArray();
        }
        catch (Exception ex)
        {
            modLogger.Logger.LogException(ex);
            throw;
        }
    }
}
