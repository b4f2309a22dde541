/*
 * Reads and writes fixed-width text records by reflection: members marked with ParseAttribute are
 * sorted by Position, and each member reads or writes its own column. The deserializers fill
 * members in that order from one stream, so a dynamic-length member can take its width from an
 * integer member that was read earlier, named by LengthName. The two serializers pad each value to
 * Length. The field version pads on the left with spaces, while the property version honours
 * PadRight and PaddingChar and can truncate. Errors in the deserializers and in stream setup are
 * logged through modLogger and thrown again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace xCore;

public sealed class xDynamicParsing
{
    public delegate List<T> GetOrderedDelegate<T>(Type type);
    public delegate int GetIntValueDelegate(object obj, string name);

    /// <summary>
    /// Only fields returned by GetFields that carry ParseAttribute take part. OrderBy is stable, so
    /// fields with equal Positions keep the order reflection returned.
    /// </summary>
    private static GetOrderedDelegate<FieldInfo> GetOrderedFields = type =>
    {
        return type.GetFields().Where(field => field.GetCustomAttributes(typeof(ParseAttribute), false).Any()).OrderBy(field => ((ParseAttribute)field.GetCustomAttributes(typeof(ParseAttribute), false).First()).Position).ToList();
    };
    /// <summary>
    /// LengthName must name a public field of the same object. Its value goes through NzInt with 0
    /// as the fallback.
    /// </summary>
    private static GetIntValueDelegate GetFieldIntValue = (obj, fieldName) =>
    {
        return solvodexCore.NzInt(obj.GetType().GetField(fieldName).GetValue(obj), 0);
    };

    /// <summary>
    /// Same selection and ordering as GetOrderedFields, applied to properties.
    /// </summary>
    private static List<PropertyInfo> GetOrderedProperties(Type type)
    {
        return type.GetProperties().Where(prop => prop.GetCustomAttributes(typeof(ParseAttribute), false).Any()).OrderBy(prop => ((ParseAttribute)prop.GetCustomAttributes(typeof(ParseAttribute), false).First()).Position).ToList();
    }

    public static int GetPropIntValue(object obj, string propName)
    {
        // Reads the named property on the object passed in, falling back to 0 through NzInt.
        return solvodexCore.NzInt(obj.GetType().GetProperty(propName).GetValue(obj, BindingFlags.GetProperty, null, null, null), 0);
    }

    // Serialization functions
    public static T DeserializeFields<T>(string source) where T : new()
    {
        try
        {
            Stream stream = GenerateStreamFromString(source);
            T result = new T();
            var orderedFields = GetOrderedFields(typeof(T));
            using (StreamReader streamReader = new StreamReader(stream))
            {
                foreach (FieldInfo field in orderedFields)
                {
                    ParseAttribute parseAttribute = (ParseAttribute)field.GetCustomAttributes(typeof(ParseAttribute), false).First();
                    char[] buffer;
                    // The width is read from result itself, so the length field must have a lower
                    // Position. For example, Count at Position 1 with Length 3 reads "005" as 5,
                    // then a dynamic field naming "Count" reads the next 5 characters.
                    if (parseAttribute.IsDynamicLength)
                    {
                        buffer = new char[GetFieldIntValue(result, parseAttribute.LengthName)];
                    }
                    else
                    {
                        // Columns are consumed in sequence, so each width here decides where the
                        // next column starts.
                        buffer = new char[parseAttribute.Length];
                    }
                    // A short record fills only part of the buffer; only the characters actually
                    // read are used for the value.
                    int readCount = streamReader.Read(buffer, 0, buffer.Length);
                    // Trimming removes the padding from both ends. An empty column for a numeric
                    // type makes ChangeType throw a FormatException, which is logged and thrown
                    // again below.
                    string text = new string(buffer, 0, readCount).Trim();
                    if (field.FieldType != TypeCache.String.Type)
                    {
                        field.SetValue(result, Convert.ChangeType(text, field.FieldType));
                    }
                    else
                    {
                        field.SetValue(result, text.Trim());
                    }
                }
            }
            return result;
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            Exception source2 = ex;
            // The exception thrown is whatever LogException returns.
            throw modLogger.Logger.LogException(source2, "DeserializeFields");
        }
    }

    /// <summary>
    /// Works the same way as DeserializeFields, but reads and sets properties.
    /// </summary>
    public static T DeserializeProperties<T>(string source) where T : new()
    {
        try
        {
            Stream stream = GenerateStreamFromString(source);
            T result = new T();
            var orderedProperties = GetOrderedProperties(typeof(T));
            using (StreamReader streamReader = new StreamReader(stream))
            {
                foreach (PropertyInfo prop in orderedProperties)
                {
                    ParseAttribute parseAttribute = (ParseAttribute)prop.GetCustomAttributes(typeof(ParseAttribute), false).First();
                    char[] buffer;
                    if (parseAttribute.IsDynamicLength)
                    {
                        buffer = new char[GetPropIntValue(result, parseAttribute.LengthName)];
                    }
                    else
                    {
                        buffer = new char[parseAttribute.Length];
                    }
                    int readCount = streamReader.Read(buffer, 0, buffer.Length);
                    string text = new string(buffer, 0, readCount).Trim();
                    if (prop.PropertyType != TypeCache.String.Type)
                    {
                        prop.SetValue(result, Convert.ChangeType(text, prop.PropertyType), null);
                    }
                    else
                    {
                        prop.SetValue(result, text.Trim(), null);
                    }
                }
            }
            return result;
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            Exception source2 = ex;
            throw modLogger.Logger.LogException(source2, "DeserializeProperties");
        }
    }

    /// <summary>
    /// Uses only Length: PadRight, PaddingChar and dynamic lengths are ignored, and longer values
    /// are not cut. For example, 42 with Length 5 becomes "   42". Every marked field must be
    /// non-null here.
    /// </summary>
    public static string SerializeFields<T>(T obj)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (FieldInfo field in GetOrderedFields.Invoke(typeof(T)))
        {
            string text = field.GetValue(obj).ToString();
            ParseAttribute parseAttribute = (ParseAttribute)field.GetCustomAttributes(typeof(ParseAttribute), false).First();
            text = text.PadLeft(parseAttribute.Length);
            stringBuilder.Append(text);
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Honours PadRight and PaddingChar. With truncateOversizedValues set, each fixed-width column is
    /// cut to exactly Length characters, which keeps the record width fixed.
    /// </summary>
    public static string SerializeProperties<T>(T obj, bool truncateOversizedValues)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (PropertyInfo prop in GetOrderedProperties(typeof(T)))
        {
            // Every marked property must be non-null here.
            string text = prop.GetValue(obj, null).ToString();
            ParseAttribute parseAttribute = (ParseAttribute)prop.GetCustomAttributes(typeof(ParseAttribute), false).First();
            // With Length 4 and PaddingChar '0', the value 7 becomes "0007"; with PadRight, "AB"
            // becomes "AB  ".
            text = parseAttribute.PadRight ? text.PadRight(parseAttribute.Length, parseAttribute.PaddingChar) : text.PadLeft(parseAttribute.Length, parseAttribute.PaddingChar);
            // Dynamic members are skipped, because their width is not fixed, so they are written
            // at their natural length. For example, "ABCDE" with Length 3 becomes "ABC".
            if (truncateOversizedValues && !parseAttribute.IsDynamicLength)
            {
                text = Strings.Left(text, parseAttribute.Length);
            }
            stringBuilder.Append(text);
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// The writer is not disposed, since disposing it would also close the MemoryStream that the
    /// caller reads from.
    /// </summary>
    private static Stream GenerateStreamFromString(string s)
    {
        try
        {
            MemoryStream memoryStream = new MemoryStream();
            StreamWriter streamWriter = new StreamWriter(memoryStream);
            streamWriter.Write(s);
            streamWriter.Flush();
            // Rewinds the stream so the reader starts at the first character written.
            memoryStream.Position = 0L;
            return memoryStream;
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            Exception source = ex;
            throw modLogger.Logger.LogException(source, "GenerateStreamFromString");
        }
    }

    // Custom attribute
    public class ParseAttribute : Attribute
    {
        private int _Position;
        private int _Length;
        private bool _IsDynamicLength;
        private string _LengthName;
        private bool _PadRight;
        private char _PaddingChar;
        public int Position
        {
            get => _Position;
            set => _Position = value;
        }
        public int Length
        {
            get => _Length;
            set => _Length = value;
        }
        public bool IsDynamicLength
        {
            get => _IsDynamicLength;
            set => _IsDynamicLength = value;
        }
        public string LengthName
        {
            get => _LengthName;
            set => _LengthName = value;
        }
        public bool PadRight
        {
            get => _PadRight;
            set => _PadRight = value;
        }
        public char PaddingChar
        {
            get => _PaddingChar;
            set => _PaddingChar = value;
        }

        /// <summary>
        /// For a fixed-width column: spaces as padding, padded on the left.
        /// </summary>
        public ParseAttribute(int setPosition, int setLength)
        {
            IsDynamicLength = false;
            LengthName = "";
            PadRight = false;
            PaddingChar = ' ';
            Position = setPosition;
            Length = setLength;
        }
        /// <summary>
        /// Length stays 0, so the width comes only from the member named by LengthName at read
        /// time.
        /// </summary>
        public ParseAttribute(int setPosition, bool setIsDynamicLength, string setLengthName)
        {
            IsDynamicLength = false;
            LengthName = "";
            PadRight = false;
            PaddingChar = ' ';
            Position = setPosition;
            IsDynamicLength = setIsDynamicLength;
            LengthName = setLengthName;
        }
    }
}
