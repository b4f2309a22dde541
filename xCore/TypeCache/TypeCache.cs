/*
 * Static holders that each keep one System.Type in a field set at type initialization and expose
 * it through a Type property, so callers compare types as TypeCache.String.Type and so on. Many
 * holders reuse names of System types such as String, Enum or Object. Inside this namespace those
 * names bind to the holders, which is why the first group spells out full names such as
 * System.DBNull. The second group uses C# keywords like bool and int, which these names do not
 * affect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace xCore.TypeCache
{
    #region "System.*"

    public static class DBNull
    {
        private static Type _Type = typeof(System.DBNull);
        public static Type Type => _Type;
    }

    public static class DescriptionAttribute
    {
        private static Type _Type = typeof(System.ComponentModel.DescriptionAttribute);
        public static Type Type => _Type;
    }

    public static class Enum
    {
        private static Type _Type = typeof(System.Enum);
        public static Type Type => _Type;
    }

    /// <summary>
    /// Fully qualified because the bare name FileInfo here would mean this class.
    /// </summary>
    public static class FileInfo
    {
        private static Type _Type = typeof(System.IO.FileInfo);
        public static Type Type => _Type;
    }

    public static class Guid
    {
        private static Type _Type = typeof(System.Guid);
        public static Type Type => _Type;
    }

    /// <summary>
    /// Matches only the exact interface type; GetType() on a List&lt;FileInfo&gt; object does not
    /// equal it.
    /// </summary>
    public static class IListOfFileInfo
    {
        private static Type _Type = typeof(IList<System.IO.FileInfo>);
        public static Type Type => _Type;
    }

    /// <summary>
    /// Qualified with xCore. because IymwDictionary written inside this class names the class
    /// itself.
    /// </summary>
    public static class IymwDictionary
    {
        private static Type _Type = typeof(xCore.IymwDictionary);
        public static Type Type => _Type;
    }

    public static class MulticastDelegate
    {
        private static Type _Type = typeof(System.MulticastDelegate);
        public static Type Type => _Type;
    }

    public static class solvodexDictionary
    {
        private static Type _Type = typeof(xCore.solvodexDictionary);
        public static Type Type => _Type;
    }

    #endregion

    #region "* type"

    public static class Boolean
    {
        private static Type _Type = typeof(bool);
        public static Type Type => _Type;
    }

    /// <summary>
    /// typeof(bool?) differs from typeof(bool), so a check against Boolean.Type does not match a
    /// nullable bool member.
    /// </summary>
    public static class NullableBoolean
    {
        private static Type _Type = typeof(Nullable<bool>);
        public static Type Type => _Type;
    }

    public static class Byte
    {
        private static Type _Type = typeof(byte);
        public static Type Type => _Type;
    }

    /// <summary>
    /// Named Date but holds DateTime.
    /// </summary>
    public static class Date
    {
        private static Type _Type = typeof(DateTime);
        public static Type Type => _Type;
    }

    public static class NullableDate
    {
        private static Type _Type = typeof(Nullable<DateTime>);
        public static Type Type => _Type;
    }

    public static class Decimal
    {
        private static Type _Type = typeof(decimal);
        public static Type Type => _Type;
    }

    public static class Double
    {
        private static Type _Type = typeof(double);
        public static Type Type => _Type;
    }

    public static class Integer
    {
        private static Type _Type = typeof(int);
        public static Type Type => _Type;
    }

    public static class ListOfDecimal
    {
        private static Type _Type = typeof(List<decimal>);
        public static Type Type => _Type;
    }

    /// <summary>
    /// A closed generic type: a class derived from List&lt;string&gt;, or IList&lt;string&gt;, does
    /// not compare equal to it.
    /// </summary>
    public static class ListOfString
    {
        private static Type _Type = typeof(List<string>);
        public static Type Type => _Type;
    }

    public static class Long
    {
        private static Type _Type = typeof(long);
        public static Type Type => _Type;
    }

    public static class SByte
    {
        private static Type _Type = typeof(sbyte);
        public static Type Type => _Type;
    }

    public static class Short
    {
        private static Type _Type = typeof(short);
        public static Type Type => _Type;
    }

    public static class Single
    {
        private static Type _Type = typeof(float);
        public static Type Type => _Type;
    }

    /// <summary>
    /// CustomContractResolver compares against this to pick string properties for its blank-value
    /// check.
    /// </summary>
    public static class String
    {
        private static Type _Type = typeof(string);
        public static Type Type => _Type;
    }

    public static class StringArray
    {
        private static Type _Type = typeof(string[]);
        public static Type Type => _Type;
    }

    public static class UInteger
    {
        private static Type _Type = typeof(uint);
        public static Type Type => _Type;
    }

    public static class ULong
    {
        private static Type _Type = typeof(ulong);
        public static Type Type => _Type;
    }

    public static class UShort
    {
        private static Type _Type = typeof(ushort);
        public static Type Type => _Type;
    }

    /// <summary>
    /// typeof(object) equals only a member whose declared type is object itself, not one typed as
    /// some other class.
    /// </summary>
    public static class Object
    {
        private static Type _Type = typeof(object);
        public static Type Type => _Type;
    }

    #endregion
}
