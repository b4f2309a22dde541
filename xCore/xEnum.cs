/*
 * Converts enum values to and from display strings through the component-model type converter that
 * TypeDescriptor returns for the enum. ConvertToString and ConvertFrom only fetch that converter
 * and delegate to it. When the converter is EnumStringTypeConverter, its constructor builds two
 * lookup tables from each member's DescriptionAttribute text, or from the member name when there
 * is none. Conversions read those tables first and fall back to EnumConverter. Most methods log
 * entry and exit, and on failure log the exception and rethrow it.
 */
using Microsoft.VisualBasic.CompilerServices;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace xCore;

[StandardModule()]
public sealed class xEnum
{
    /// <summary>
    /// The converter is chosen by the value's runtime type, so a member marked Description("Low
    /// speed") comes back as "Low speed" when EnumStringTypeConverter is registered, and as its
    /// plain name otherwise.
    /// </summary>
    public static string ConvertToString<T>(T _Enum) where T : struct
    {
        return Conversions.ToString(TypeDescriptor.GetConverter((object)_Enum).ConvertTo((object)_Enum, TypeCache.String.Type));
    }

    public static T ConvertFrom<T>(string s) where T : struct
    {
        try
        {
            modLogger.Logger.Log("Enter", "ConvertFrom");
            // Text that matches no table entry ends up in EnumConverter's parsing, which throws;
            // the catch logs the error and rethrows it unchanged, and the exit log still runs.
            return Conversions.ToGenericParameter<T>(TypeDescriptor.GetConverter(typeof(T)).ConvertFrom((object)s));
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            Exception exception = ex;
            modLogger.Logger.LogException_LogOnly(exception, "ConvertFrom");
            throw;
        }
        finally
        {
            modLogger.Logger.Log("Exit", "ConvertFrom");
        }
    }

    public class EnumStringTypeConverter<T> : EnumConverter where T : struct
    {
        /// <summary>
        /// Filled once by Initialize and read only by ConvertTo.
        /// </summary>
        private readonly Dictionary<T, string> EnumToString;

        /// <summary>
        /// Keys compare case-insensitively, so "low speed" and "LOW SPEED" find the same member; if
        /// two members share a text, the one enumerated later overwrites the earlier.
        /// </summary>
        private readonly Dictionary<string, T> StringToEnum;

        bool IsInitialized = false;

        public EnumStringTypeConverter() : base(typeof(T))
        {
            EnumToString = new Dictionary<T, string>();
            // Both tables must exist before Initialize runs, because it writes into them.
            StringToEnum = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);

            // IsInitialized is always false on a new instance, so every constructed converter
            // builds its own tables exactly once.
            if (!IsInitialized)
            {
                Initialize();
                IsInitialized = true;
            }
        }

        protected void Initialize()
        {
            try
            {
                modLogger.Logger.Log("Enter", "Initialize");
                // Enum.GetValues yields only declared members, so every value's ToString name
                // matches a field of the enum type.
                IEnumerator enumerator = Enum.GetValues(typeof(T)).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        T optionValue = Conversions.ToGenericParameter<T>(enumerator.Current);
                        var stringValue = GetDescription(optionValue);
                        EnumToString[optionValue] = stringValue;
                        // Indexer assignment instead of Add, so a repeated value or text replaces
                        // the entry rather than throwing.
                        StringToEnum[stringValue] = optionValue;
                    }
                }
                finally
                {
                    if (enumerator is IDisposable)
                    {
                        (enumerator as IDisposable).Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception exception = ex;
                modLogger.Logger.LogException_LogOnly(exception, "Initialize");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "Initialize");
            }
        }

        private static string GetDescription(T optionValue)
        {
            try
            {
                modLogger.Logger.Log("Enter", "GetDescription");
                var stringValue = optionValue.ToString();
                // DescriptionAttribute sits on the enum's public field, so the field is found by
                // the member's name.
                var fi = optionValue.GetType().GetField(stringValue);

                if (Attribute.IsDefined(fi, TypeCache.DescriptionAttribute.Type))
                {
                    return ((DescriptionAttribute)Attribute.GetCustomAttribute(fi, TypeCache.DescriptionAttribute.Type)).Description;
                }
                else
                {
                    return stringValue;
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception exception = ex;
                modLogger.Logger.LogException_LogOnly(exception, "GetDescription");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "GetDescription");
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            try
            {
                modLogger.Logger.Log("Enter", "ConvertTo");
                // Only string output uses the table; a value with no entry, such as a combined
                // flags value, falls through to EnumConverter.
                if (destinationType == TypeCache.String.Type)
                {
                    string stringValue = null;

                    if (EnumToString.TryGetValue(Conversions.ToGenericParameter<T>(value), out stringValue))
                    {
                        return stringValue;
                    }
                }

                // EnumConverter produces member names, including comma-joined names for flags
                // combinations.
                return base.ConvertTo(context, culture, RuntimeHelpers.GetObjectValue(value), destinationType);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception exception = ex;
                modLogger.Logger.LogException(exception, "ConvertTo");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ConvertTo");
            }
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            try
            {
                modLogger.Logger.Log("Enter", "ConvertFrom");
                var stringValue = Conversions.ToString(value);

                // Empty text skips the lookup and goes straight to the base parser.
                if (!stringValue.IsNullOrEmpty())
                {
                    var optionValue = default(T);

                    if (StringToEnum.TryGetValue(stringValue, out optionValue))
                    {
                        return optionValue;
                    }
                }

                // EnumConverter handles member names and numeric text, so input that matches
                // neither a description nor a name raises an error here.
                return base.ConvertFrom(context, culture, RuntimeHelpers.GetObjectValue(value));
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception exception = ex;
                modLogger.Logger.LogException_LogOnly(exception, "ConvertFrom");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ConvertFrom");
            }
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Reporting string as a source lets TypeDescriptor callers route text through
            // ConvertFrom above.
            return sourceType == TypeCache.String.Type || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reporting string as a target lets callers such as ConvertToString reach the
            // description table.
            return destinationType == TypeCache.String.Type || base.CanConvertTo(context, destinationType);
        }
    }


}
