/*
 * Holds string pairs under case-insensitive keys and converts them to and from many shapes. Inputs
 * include query strings, byte arrays, NameValueCollection, DataTable rows, enum types and objects
 * read by reflection; outputs include query strings, HTML, plain text, XML, DataTables and
 * populated objects. Every constructor sets OrdinalIgnoreCase and then hands its input to an Add
 * overload, and those overloads end in the Add(string, string) that hides the base method and
 * tolerates repeated identical pairs. Object mapping runs both ways: Add(object, ...) flattens
 * public fields or properties into pairs and ToClass writes pairs back, each choosing members by
 * EnumListTypes. Per-type reflection lookups live in two static thread-safe caches shared by every
 * instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Xml.Linq;
using xCore;
using InvalidValueException = xCore.InvalidValueException;

namespace xCore
{
    /// <summary>
    /// Every constructor below passes StringComparer.OrdinalIgnoreCase, so "Name" and "NAME"
    /// address the same entry, while values are stored exactly as given.
    /// </summary>
    [Serializable]
    public class solvodexDictionary : Dictionary<string, string>, IDisposable
    {
        /// <summary>
        /// Per-type map of public instance fields, keyed by field name ignoring case. CachedFields
        /// fills it on first use, nothing ever removes entries, and it is shared by all instances
        /// and threads.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Dictionary<string, FieldInfo>> fieldInfoDict = new ConcurrentDictionary<Type, Dictionary<string, FieldInfo>>();
        /// <summary>
        /// The matching per-type map for public instance properties, filled by CachedProperties.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>> propertyInfoDict = new ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>>();

        /// <summary>
        /// Chooses whether reflection mapping reads and writes fields or properties; ToClass and
        /// Add(object, ...) throw NotSupportedException for any value outside these two members.
        /// </summary>
        public enum EnumListTypes
        {
            Fields = 0,
            Properties = 1
        }

        public solvodexDictionary()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public solvodexDictionary(string key, string value)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            Add(key, value);
        }

        /// <summary>
        /// Parses a query string, so "a=1&amp;b=2" gives a→1 and b→2, and a segment written without
        /// '=' becomes a key with an empty value.
        /// </summary>
        public solvodexDictionary(string source)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            Add(source);
        }

        /// <summary>
        /// The bytes are turned into text with the GetString extension and then parsed exactly like
        /// the string constructor.
        /// </summary>
        public solvodexDictionary(byte[] source)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            Add(source);
        }

        /// <summary>
        /// Throws xDuplicateKeyException when any key in the collection carries more than one
        /// value.
        /// </summary>
        public solvodexDictionary(NameValueCollection source)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            Add(source);
        }

        /// <summary>
        /// Each row adds one pair taken from the two named columns; a repeated key with a different
        /// value throws from Add.
        /// </summary>
        public solvodexDictionary(DataTable source, string keyColumnName, string valueColumnName)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            Add(source, keyColumnName, valueColumnName);
        }

        public solvodexDictionary(DataView source, string keyColumnName, string valueColumnName)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            Add(source, keyColumnName, valueColumnName);
        }

        public solvodexDictionary(List<DataRow> source, string keyColumnName, string valueColumnName)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            Add(source, keyColumnName, valueColumnName);
        }

        public solvodexDictionary(DataRow source)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            Add(source);
        }

        public solvodexDictionary(DataRowView source)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            Add(source);
        }

        /// <summary>
        /// Flattens the object using the member kind named by its own ListType.
        /// </summary>
        public solvodexDictionary(IymwDictionary source)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            Add(source, source.ListType);
        }

        /// <summary>
        /// Flattens the public serializable fields or properties of source into pairs named after
        /// the members.
        /// </summary>
        public solvodexDictionary(object source, EnumListTypes listType)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            Add(source, listType);
        }

        public solvodexDictionary(List<string> source)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            Add(source);
        }

        /// <summary>
        /// Keys become the enum's numeric values as text and values become their names; a type that
        /// is not an enum is rejected before anything is added.
        /// </summary>
        public solvodexDictionary(Type sourceEnumType)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            if (!sourceEnumType.IsEnum)
                throw new ArgumentException(string.Format("{0} must be an Enum", nameof(sourceEnumType)));
            Add(sourceEnumType);
        }

        /// <summary>
        /// Builds a new case-insensitive dictionary by re-adding each pair, dropping pairs for
        /// which IsEmptyZeroFalse returns true when asked to; the original is left unchanged.
        /// Errors pass through LogException_LogOnly before being thrown.
        /// </summary>
        public solvodexDictionary ToCopy(bool removeEmptyZeroFalseValues)
        {
            try
            {
                var copyDictData = new solvodexDictionary();
                foreach (var pair in this)
                {
                    if (!removeEmptyZeroFalseValues || !pair.Value.IsEmptyZeroFalse()) copyDictData.Add(pair.Key, pair.Value);
                }
                return copyDictData;
            }
            catch (Exception ex)
            {
                throw modLogger.Logger.LogException_LogOnly(ex, nameof(ToCopy));
            }
        }

        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>
        /// Each key and value is encoded with HttpUtility.UrlEncode and the pairs are joined with
        /// '&amp;', so {"a b": "x&amp;y"} becomes "a+b=x%26y", which Add(string) parses back to the
        /// same pair. An empty dictionary gives an empty string.
        /// </summary>
        public string ToString(bool removeEmptyZeroFalseValues)
        {
            var pairs = new List<string>();
            foreach (var pair in this)
            {
                if (!removeEmptyZeroFalseValues || !pair.Value.IsEmptyZeroFalse()) pairs.Add($"{HttpUtility.UrlEncode(pair.Key)}={HttpUtility.UrlEncode(pair.Value)}");
            }
            return string.Join("&", pairs.ToArray());
        }

        /// <summary>
        /// Linear scan over all values that ignores surrounding whitespace and letter case, so "
        /// Yes " matches "yes". It hides the base ContainsValue, so a call through a Dictionary
        /// reference uses exact comparison instead.
        /// </summary>
        public bool ContainsValue(string item)
        {
            foreach (var dicEntry in this)
            {
                if (string.CompareOrdinal(dicEntry.Value.Trim().ToLower(), item.Trim().ToLower()) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// UTF-8 bytes of the query-string form produced by ToString().
        /// </summary>
        public byte[] ToBytes()
        {
            return new UTF8Encoding().GetBytes(ToString());
        }

        /// <summary>
        /// Copies each pair into a new NameValueCollection in enumeration order.
        /// </summary>
        public NameValueCollection ToNameValueCollection()
        {
            var nvc = new NameValueCollection();
            foreach (var pair in this)
            {
                nvc.Add(pair.Key, pair.Value);
            }
            return nvc;
        }

        /// <summary>
        /// Passes the template, the key and the value to F once per pair and concatenates the
        /// results in enumeration order. The default template puts the key inside a bold tag with
        /// the value after it.
        /// </summary>
        public string ToHTML(string format = "<b>{0}: </b>{1}<br><br>")
        {
            try
            {
                var s = "";
                foreach (var kvp in this)
                {
                    s += format.F(kvp.Key, kvp.Value);
                }
                return s;
            }
            catch (Exception ex)
            {
                throw modLogger.Logger.LogException_LogOnly(ex, nameof(ToHTML));
            }
        }

        /// <summary>
        /// One "key: value" line per pair, each ended with CRLF; an empty dictionary gives an empty
        /// string.
        /// </summary>
        public string ToSlack()
        {
            try
            {
                var s = "";
                foreach (var kvp in this)
                {
                    s += kvp.Key + ": " + kvp.Value + "\r\n";
                }
                return s;
            }
            catch (Exception ex)
            {
                throw modLogger.Logger.LogException_LogOnly(ex, nameof(ToSlack));
            }
        }

        /// <summary>
        /// Builds a document whose root has one child element per pair, named by the key and
        /// holding the value as text. A key that is not a valid XML name makes the XElement
        /// constructor throw XmlException.
        /// </summary>
        public XDocument ToXML(string rootElement)
        {
            var xDoc = new XDocument();
            var xRootEl = new XElement(rootElement);
            xDoc.Add(xRootEl);
            foreach (var pair in this)
            {
                xRootEl.Add(new XElement(pair.Key, pair.Value));
            }
            return xDoc;
        }

        /// <summary>
        /// Same as ToXML, except the pair elements sit one level deeper: parent root, then child
        /// root, then one element per pair.
        /// </summary>
        public XDocument ToXML_TwoNodes(string parentRootElement, string childRootElement)
        {
            var xDoc = new XDocument();
            var xParentRootEl = new XElement(parentRootElement);
            var xRootEl = new XElement(childRootElement);
            xDoc.Add(xParentRootEl);
            xParentRootEl.Add(xRootEl);
            foreach (var pair in this)
            {
                xRootEl.Add(new XElement(pair.Key, pair.Value));
            }
            return xDoc;
        }

        /// <summary>
        /// Sets one attribute on the child root before the pairs are added; a null attribute value
        /// leaves the attribute off, because SetAttributeValue removes it on null.
        /// </summary>
        public XDocument ToXML_TwoNodes(string parentRootElement, string childRootElement, string childAttributeName, string childAttributeValue)
        {
            var xDoc = new XDocument();
            var xParentRootEl = new XElement(parentRootElement);
            var xRootEl = new XElement(childRootElement);
            xDoc.Add(xParentRootEl);
            xParentRootEl.Add(xRootEl);
            xRootEl.SetAttributeValue(childAttributeName, childAttributeValue);
            foreach (var pair in this)
            {
                xRootEl.Add(new XElement(pair.Key, pair.Value));
            }
            return xDoc;
        }

        /// <summary>
        /// embeddedXml is appended after all pair elements, so it ends up as the root's last child;
        /// LINQ to XML clones it if it already has a parent.
        /// </summary>
        public XDocument ToXML_EmbeddedElement(string rootElement, XElement embeddedXml)
        {
            var xDoc = new XDocument();
            var xRootEl = new XElement(rootElement);
            xDoc.Add(xRootEl);
            foreach (var pair in this)
            {
                xRootEl.Add(new XElement(pair.Key, pair.Value));
            }
            xRootEl.Add(embeddedXml);
            return xDoc;
        }

        /// <summary>
        /// Wraps the result of ToDataTable in a DataView with no filter or sort.
        /// </summary>
        public DataView ToDataView(string keyColumnName, string valueColumnName)
        {
            return new DataView(ToDataTable(keyColumnName, valueColumnName));
        }

        /// <summary>
        /// Two string columns and one row per pair. Passing the same name for both columns makes
        /// DataTable throw DuplicateNameException.
        /// </summary>
        public DataTable ToDataTable(string keyColumnName, string valueColumnName)
        {
            var dt = new DataTable();
            dt.Columns.Add(keyColumnName, TypeCache.String.Type);
            dt.Columns.Add(valueColumnName, TypeCache.String.Type);
            foreach (var pair in this)
            {
                dt.Rows.Add(pair.Key, pair.Value);
            }
            return dt;
        }

        public DataView ToDataView_SingleRow()
        {
            return new DataView(ToDataTable_SingleRow());
        }

        /// <summary>
        /// Turns the dictionary sideways: each key becomes a string column and every value lands in
        /// a single row. For {a:1, b:2} the table has columns a and b and one row holding 1 and 2;
        /// an empty dictionary gives a table with no columns and no rows.
        /// </summary>
        public DataTable ToDataTable_SingleRow()
        {
            var dt = new DataTable();
            foreach (var pair in this)
            {
                dt.Columns.Add(pair.Key, TypeCache.String.Type);
                // The row is created only once, after the first column exists, so every later
                // column is filled on that same row.
                if (dt.Rows.Count == 0)
                    dt.Rows.Add();
                dt.Rows[0][pair.Key] = pair.Value;
            }
            return dt;
        }

        /// <summary>
        /// Creates a new T and maps into it, sending unmatched keys to its AdditionalParameters and
        /// choosing fields or properties by its ListType.
        /// </summary>
        public T ToClass<T>() where T : IymwDictionary, new()
        {
            var destination = new T();
            ToClass(destination, destination.AdditionalParameters, destination.ListType);
            return destination;
        }

        /// <summary>
        /// Works for any type with a parameterless constructor; notFoundDestination may be null, in
        /// which case unmatched keys are dropped.
        /// </summary>
        public T ToClass<T>(solvodexDictionary notFoundDestination, EnumListTypes listType)
            where T : new()
        {
            var destination = new T();
            ToClass(destination, notFoundDestination, listType);
            return destination;
        }

        /// <summary>
        /// Fills an existing instance and returns it, using that instance's own
        /// AdditionalParameters and ListType.
        /// </summary>
        public T ToClass<T>(T destination) where T : IymwDictionary
        {
            return ToClass(destination, destination.AdditionalParameters, destination.ListType);
        }

        /// <summary>
        /// Writes pairs into destination's public members by name, ignoring case, and returns the
        /// same instance. Members with no matching key keep their values, except null strings,
        /// which the first loop turns into empty strings. Keys with no matching member are added
        /// to, or overwrite entries in, notFoundDestination when one is given. Any exception passes
        /// through LogException_LogOnly before being thrown.
        /// </summary>
        public T ToClass<T>(T destination, solvodexDictionary notFoundDestination, EnumListTypes listType)
        {
            try
            {
                var destinationType = destination.GetType();
                switch (listType)
                {
                    case EnumListTypes.Fields:
                        // Pre-pass over the serializable fields only: a null string field becomes
                        // "", so it holds empty text even when no key matches it.
                        foreach (var field in xNonSerialized.CachedSerializableFields(destinationType).Values)
                        {
                            if (field.GetValue(destination) == null && field.FieldType == typeof(string)) field.SetValue(destination, "");
                        }
                        // Key lookup covers every public instance field of the runtime type,
                        // ignoring case, so the key "firstname" sets a field named FirstName.
                        var destinationTypeFields = CachedFields(destinationType);
                        foreach (var pair in this)
                        {
                            FieldInfo destinationField = null;
                            destinationTypeFields.TryGetValue(pair.Key, out destinationField);
                            if (destinationField == null)
                            {
                                // Unmatched keys go through AddOrUpdate, so a key already present
                                // in notFoundDestination is overwritten instead of raising a
                                // duplicate error.
                                if (notFoundDestination != null) notFoundDestination.AddOrUpdate(pair.Key, pair.Value);
                            }
                            else
                            {
                                var destinationFieldType = destinationField.FieldType;
                                // The type checks run in order and the first match wins; any type
                                // not listed before the final else receives the value as a string.
                                if (destinationFieldType == TypeCache.Boolean.Type)
                                    destinationField.SetValue(destination, pair.Value.NzBool());
                                else if (destinationFieldType == TypeCache.NullableBoolean.Type)
                                {
                                    // An empty or whitespace value sets a nullable boolean to
                                    // null; any other value goes through NzBool.
                                    if (pair.Value.IsNullOrWhiteSpace()) destinationField.SetValue(destination, null);
                                    else destinationField.SetValue(destination, pair.Value.NzBool());
                                }
                                else if (destinationFieldType == TypeCache.Integer.Type)
                                    destinationField.SetValue(destination, pair.Value.NzInt());
                                else if (destinationFieldType == TypeCache.Short.Type)
                                    destinationField.SetValue(destination, pair.Value.NzShort());
                                else if (destinationFieldType == TypeCache.Decimal.Type)
                                    destinationField.SetValue(destination, pair.Value.NzDec());
                                else if (destinationFieldType == TypeCache.Long.Type)
                                    destinationField.SetValue(destination, pair.Value.NzLng());
                                else if (destinationFieldType == TypeCache.Date.Type)
                                    destinationField.SetValue(destination, pair.Value.NzDate());
                                else if (destinationFieldType == TypeCache.NullableDate.Type)
                                {
                                    // Same rule for nullable dates: a blank value gives null,
                                    // anything else goes through NzDate.
                                    if (pair.Value.IsNullOrWhiteSpace()) destinationField.SetValue(destination, null);
                                    else destinationField.SetValue(destination, pair.Value.NzDate());
                                }
                                else if (destinationFieldType == TypeCache.ListOfDecimal.Type)
                                    destinationField.SetValue(destination, pair.Value.DeserializeJSON<List<decimal>>());
                                else if (destinationFieldType == TypeCache.ListOfString.Type)
                                    destinationField.SetValue(destination, pair.Value == null ? null : pair.Value.DeserializeJSON<List<string>>());
                                else if (solvodexCore.IsEnum(destinationField.FieldType))
                                {
                                    // When the field has neither enum attribute, a purely numeric
                                    // value such as "2" is stored as that number; otherwise the
                                    // text, for example "Red", goes to xEnumParse.
                                    if (!destinationField.IsEnumAsStringDefined() && !destinationField.IsEnumAsIntDefined() && int.TryParse(pair.Value, out _))
                                        destinationField.SetValue(destination, pair.Value.NzInt());
                                    else
                                        destinationField.SetValue(destination, destinationField.FieldType.xEnumParse(pair.Value));
                                }
                                else if (typeof(ISerializable).IsAssignableFrom(destinationField.FieldType))
                                {
                                    // An empty value leaves the member untouched. Otherwise a
                                    // fresh instance is built with the parameterless constructor,
                                    // which must exist or Activator throws MissingMethodException,
                                    // and Deserialize fills it from the raw string.
                                    if (!pair.Value.IsNullOrEmpty())
                                    {
                                        var asSerializable = (ISerializable)Activator.CreateInstance(destinationField.FieldType);
                                        asSerializable.Deserialize(pair.Value);
                                        destinationField.SetValue(destination, asSerializable);
                                    }
                                }
                                else
                                    destinationField.SetValue(destination, pair.Value.Nz(""));
                            }
                        }
                        break;
                    case EnumListTypes.Properties:
                        // Properties follow the same two steps as fields: null string properties
                        // become "" first, then each key is matched to a property by name,
                        // ignoring case.
                        foreach (var prop in xNonSerialized.CachedSerializableProperties(destinationType).Values)
                        {
                            if (prop.GetValue(destination, null) == null && prop.PropertyType == TypeCache.String.Type) prop.SetValue(destination, "", null);
                        }
                        var destinationTypeProperties = CachedProperties(destinationType);
                        foreach (var pair in this)
                        {
                            PropertyInfo destinationProperty = null;
                            destinationTypeProperties.TryGetValue(pair.Key, out destinationProperty);
                            if (destinationProperty == null)
                            {
                                if (notFoundDestination != null) notFoundDestination.AddOrUpdate(pair.Key, pair.Value);
                            }
                            else
                            {
                                var destinationPropertyType = destinationProperty.PropertyType;
                                if (destinationPropertyType == TypeCache.Boolean.Type)
                                    destinationProperty.SetValue(destination, pair.Value.NzBool(), null);
                                else if (destinationPropertyType == TypeCache.NullableBoolean.Type)
                                {
                                    if (pair.Value.IsNullOrWhiteSpace()) destinationProperty.SetValue(destination, null);
                                    else destinationProperty.SetValue(destination, pair.Value.NzBool());
                                }
                                else if (destinationPropertyType == TypeCache.Integer.Type)
                                    destinationProperty.SetValue(destination, pair.Value.NzInt(), null);
                                else if (destinationPropertyType == TypeCache.Decimal.Type)
                                    destinationProperty.SetValue(destination, pair.Value.NzDec(), null);
                                else if (destinationPropertyType == TypeCache.Long.Type)
                                    destinationProperty.SetValue(destination, pair.Value.NzLng(), null);
                                else if (destinationPropertyType == TypeCache.Date.Type)
                                    destinationProperty.SetValue(destination, pair.Value.NzDate(), null);
                                else if (solvodexCore.IsEnum(destinationProperty.PropertyType))
                                {
                                    // Without either enum attribute, a numeric string is stored as
                                    // an int. Otherwise Enum.Parse matches the name ignoring case
                                    // and throws ArgumentException when no member has that name.
                                    if (!destinationProperty.IsEnumAsStringDefined() && !destinationProperty.IsEnumAsIntDefined() && int.TryParse(pair.Value, out _))
                                        destinationProperty.SetValue(destination, pair.Value.NzInt(), null);
                                    else
                                        destinationProperty.SetValue(destination, Enum.Parse(destinationProperty.PropertyType, pair.Value.Nz(""), true), null);
                                }
                                else if (typeof(ISerializable).IsAssignableFrom(destinationProperty.PropertyType))
                                {
                                    // As in the field branch, an empty value leaves the property
                                    // as it is.
                                    if (!pair.Value.IsNullOrEmpty())
                                    {
                                        var asSerializable = (ISerializable)Activator.CreateInstance(destinationProperty.PropertyType);
                                        asSerializable.Deserialize(pair.Value);
                                        destinationProperty.SetValue(destination, asSerializable, null);
                                    }
                                }
                                else
                                    destinationProperty.SetValue(destination, pair.Value.Nz(""), null);
                            }
                        }
                        break;
                    default:
                        // Reached only for a listType outside the two enum members, such as an
                        // integer cast to EnumListTypes.
                        throw new NotSupportedException();
                }
                return destination;
            }
            catch (Exception ex)
            {
                throw modLogger.Logger.LogException_LogOnly(ex, nameof(ToClass));
            }
        }

        public string ToParameters_JavaScript()
        {
            var pairs = new List<string>();
            foreach (var pair in this)
            {
                pairs.Add($"'{HttpUtility.UrlEncode(pair.Key)}='+{HttpUtility.UrlEncode(pair.Key)}");
            }
            return string.Join("+'&'+", pairs.ToArray());
        }

        /// <summary>
        /// Hides Dictionary.Add, so calls made through a base-class or interface reference skip the
        /// handling below. Re-adding a key whose stored value is equal, ignoring case, is only
        /// logged. A different value throws xDuplicateKeyException when the exception text matches
        /// the duplicate-key message, or a plain Exception otherwise; each carries the key and
        /// wraps the original error.
        /// </summary>
        public new void Add(string key, string value)
        {
            try
            {
                base.Add(key, value);
            }
            catch (Exception ex)
            {
                // Example: with Name=bob stored, Add("NAME", "Bob") only logs, while Add("name",
                // "Ann") goes on to throw.
                if (ContainsKey(key) && string.Compare(this[key], value, true) == 0)
                {
                    modLogger.Logger.Log($"Ignoring Duplicate Key Value Pair: {key} ({ex.Message})" + key, nameof(Add));
                }
                else
                {
                    // The duplicate case is recognised by the exception text, so this branch
                    // depends on the runtime producing this exact message.
                    if (ex.Message.Contains("An item with the same key has already been added."))
                    {
                        modLogger.Logger.Log($"An item with the same key has already been added: {key}", nameof(Add));
                        throw new xDuplicateKeyException(ex.Message + " (Key: {0})".F(key), ex);
                    }
                    throw new Exception(ex.Message + " (Key: {0})".F(key), ex);
                }
            }
        }

        /// <summary>
        /// Skips null or empty values and reports whether the pair was added; a non-empty duplicate
        /// still follows Add's rules.
        /// </summary>
        public bool AddIfNotEmpty(string key, string value)
        {
            if (value.IsNullOrEmpty())
            {
                return false;
            }
            Add(key, value);
            return true;
        }

        /// <summary>
        /// Skips a value of exactly zero and reports whether the pair was added.
        /// </summary>
        public bool AddIfNotZero(string key, decimal value)
        {
            if (value == 0)
            {
                return false;
            }
            Add(key, value.Nz());
            return true;
        }

        /// <summary>
        /// Copies every pair from source with keyPrefix in front of each key, so the prefix "ship."
        /// turns City into ship.City; returns this so calls can be chained.
        /// </summary>
        public solvodexDictionary Add(solvodexDictionary source, string keyPrefix = "")
        {
            foreach (var pair in source)
            {
                Add(keyPrefix + pair.Key, pair.Value);
            }
            return this;
        }

        /// <summary>
        /// HttpUtility.ParseQueryString decodes the text, so "a=1&amp;b=x%26y" adds a→1 and
        /// b→x&amp;y.
        /// </summary>
        public solvodexDictionary Add(string source)
        {
            return Add(HttpUtility.ParseQueryString(source));
        }

        public solvodexDictionary Add(byte[] source)
        {
            return Add(source.GetString());
        }

        /// <summary>
        /// Each key is prefixed and added. A null key groups the segments written without '=', and
        /// each non-empty one becomes a key with an empty value. A key that repeats in the source,
        /// as in "a=1&amp;a=2", throws xDuplicateKeyException, and pairs already added from earlier
        /// keys stay in the dictionary. Errors are logged and then rethrown with their stack trace
        /// kept.
        /// </summary>
        public solvodexDictionary Add(NameValueCollection source, string keyPrefix = "")
        {
            try
            {
                foreach (string key in source.Keys)
                {
                    if (key == null)
                    {
                        // javascript gets sent up the URL as blank without the equals sign. split up and add accordingly
                        foreach (var val in source.GetValues(key))
                        {
                            if (!string.IsNullOrEmpty(val)) Add(keyPrefix + val, "");
                        }
                    }
                    else
                    {
                        if (source.GetValues(key).Length > 1)
                        {
                            throw new xDuplicateKeyException($"Duplicate Keys Found: [{key}]");
                        }
                        Add(keyPrefix + key, source[key]);
                    }
                }
                return this;
            }
            catch (Exception ex)
            {
                modLogger.Logger.LogException_LogOnly(ex, nameof(Add));
                throw;
            }
        }

        public solvodexDictionary Add(DataTable source, string keyColumnName, string valueColumnName)
        {
            return Add(new DataView(source), keyColumnName, valueColumnName);
        }

        /// <summary>
        /// Takes pairs from the two named columns of every row visible in the view, in the view's
        /// order; a column name the view does not have makes the DataRowView indexer throw.
        /// </summary>
        public solvodexDictionary Add(DataView source, string keyColumnName, string valueColumnName)
        {
            foreach (DataRowView drv in source)
            {
                Add(drv[keyColumnName].Nz(), drv[valueColumnName].Nz());
            }
            return this;
        }

        public solvodexDictionary Add(List<DataRow> source, string keyColumnName, string valueColumnName)
        {
            foreach (var dr in source)
            {
                Add(dr[keyColumnName].Nz(), dr[valueColumnName].Nz());
            }
            return this;
        }

        /// <summary>
        /// Adds one pair per column of the row's table, keyed by the column name.
        /// </summary>
        public solvodexDictionary Add(DataRow source)
        {
            foreach (DataColumn dc in source.Table.Columns)
            {
                Add(dc.ColumnName, source[dc].Nz());
            }
            return this;
        }

        public solvodexDictionary Add(DataRowView source)
        {
            return Add(source.Row);
        }

        /// <summary>
        /// For each enum value, the key is its int value and the value is its name. An enum with
        /// aliases, such as A = 1 and B = 1, yields 1 twice with the same name from GetName, so the
        /// second Add is only logged. A value outside the int range makes Convert.ToInt32 throw
        /// OverflowException.
        /// </summary>
        public solvodexDictionary Add(Type source)
        {
            foreach (var val in Enum.GetValues(source))
            {
                var valInt = Convert.ToInt32(val);
                Add(valInt.Nz(), Enum.GetName(source, valInt));
            }
            return this;
        }

        public solvodexDictionary Add(KeyValuePair<string, string> data)
        {
            Add(data.Key, data.Value);
            return this;
        }

        /// <summary>
        /// Flattens source's public serializable fields or properties into pairs named keyPrefix
        /// plus the member name, the reverse of ToClass. Simple types are added as text, nested
        /// solvodexDictionary members are merged, lists become JSON, delegates are skipped, enums
        /// follow their attributes, and nested IymwDictionary members recurse. Failures are logged
        /// with LogException and rethrown unchanged.
        /// </summary>
        public solvodexDictionary Add(object source, EnumListTypes listType, string keyPrefix = "")
        {
            try
            {
                switch (listType)
                {
                    case EnumListTypes.Fields:
                        foreach (var field in xNonSerialized.CachedSerializableFields(source.GetType()).Values)
                        {
                            var val = field.GetValue(source);
                            var destinationType = field.FieldType;
                            if (destinationType == TypeCache.Boolean.Type || destinationType == TypeCache.NullableBoolean.Type || destinationType == TypeCache.Integer.Type || destinationType == TypeCache.Decimal.Type
                                || destinationType == TypeCache.Short.Type || destinationType == TypeCache.String.Type || destinationType == TypeCache.Long.Type || destinationType == TypeCache.Object.Type
                                || destinationType == TypeCache.Date.Type || destinationType == TypeCache.NullableDate.Type)
                            {
                                Add(keyPrefix + field.Name, val.Nz());
                            }
                            else if (destinationType == TypeCache.solvodexDictionary.Type)
                            {
                                // A nested solvodexDictionary is merged using its own keys with
                                // the outer prefix. The field's name is not added to those keys.
                                if (val != null) Add((solvodexDictionary)val, keyPrefix);
                            }
                            else if (destinationType == TypeCache.ListOfDecimal.Type)
                            {
                                // ToClass reads this JSON back with DeserializeJSON into a
                                // List<decimal>; the string list below follows the same path.
                                Add(keyPrefix + field.Name, ((List<decimal>)val).ToJSON());
                            }
                            else if (destinationType == TypeCache.ListOfString.Type)
                            {
                                Add(keyPrefix + field.Name, ((List<string>)val).ToJSON());
                            }
                            else if (field.FieldType.BaseType == TypeCache.MulticastDelegate.Type)
                            {
                                // skip event/function/delegates
                            }
                            else if (field.FieldType.BaseType == TypeCache.Enum.Type)
                            {
                                // With the string attribute and a non-zero value, the enum value
                                // itself is passed to Nz; with the int attribute, its
                                // Convert.ToInt32 number is used. A zero value under only the
                                // string attribute, or an enum with neither attribute, adds no
                                // pair.
                                if (field.IsEnumAsStringDefined() && Convert.ToInt32(val) != 0)
                                {
                                    Add(keyPrefix + field.Name, val.Nz());
                                }
                                else if (field.IsEnumAsIntDefined())
                                {
                                    Add(keyPrefix + field.Name, Convert.ToInt32(val).Nz());
                                }
                            }
                            else if (TypeCache.IymwDictionary.Type.IsAssignableFrom(field.FieldType))
                            {
                                // A nested dictionary is flattened with the member name and a dot
                                // as its prefix, so a field Address holding City gives the key
                                // Address.City; the outer keyPrefix is not carried into this
                                // prefix.
                                var asDict = (IymwDictionary)val;
                                Add(asDict, asDict.ListType, field.Name + ".");
                            }
                            else if (typeof(ISerializable).IsAssignableFrom(field.FieldType))
                            {
                                // A null ISerializable member is stored as an empty string, which
                                // ToClass later skips, leaving the destination member as its
                                // constructor set it.
                                Add(keyPrefix + field.Name, val==null ? "" : ((ISerializable)val).Serialize());
                            }
                            else
                            {
                                // Any field type not handled above stops the whole flattening with
                                // InvalidValueException.
                                throw new InvalidValueException($"{$"Unknown Field: {field.Name}, Type: {field.FieldType.Name} (Dictionary)"}");
                            }
                        }
                        break;
                    case EnumListTypes.Properties:
                        foreach (var prop in xNonSerialized.CachedSerializableProperties(source.GetType()).Values)
                        {
                            var val = prop.GetValue(source, null);
                            var destinationType = prop.PropertyType;
                            if (destinationType == TypeCache.Boolean.Type || destinationType == TypeCache.NullableBoolean.Type || destinationType == TypeCache.Integer.Type || destinationType == TypeCache.Decimal.Type
                                || destinationType == TypeCache.String.Type || destinationType == TypeCache.Long.Type || destinationType == TypeCache.Object.Type
                                || destinationType == TypeCache.Date.Type)
                            {
                                Add(keyPrefix + prop.Name, val.Nz());
                            }
                            else if (destinationType == TypeCache.solvodexDictionary.Type)
                            {
                                // As in the field branch, a null nested dictionary is skipped
                                // here instead of passed on.
                                if (val != null) Add((solvodexDictionary)val, keyPrefix);
                            }
                            else if (prop.PropertyType.BaseType == TypeCache.MulticastDelegate.Type)
                            {
                                // skip event/function/delegates
                            }
                            else if (prop.PropertyType.BaseType == TypeCache.Enum.Type)
                            {
                                if (prop.IsEnumAsStringDefined() && Convert.ToInt32(val) != 0)
                                {
                                    Add(keyPrefix + prop.Name, val.Nz());
                                }
                                else if (prop.IsEnumAsIntDefined())
                                {
                                    Add(keyPrefix + prop.Name, Convert.ToInt32(val).Nz());
                                }
                            }
                            else
                            {
                                // Remaining property types are decided here: IymwDictionary
                                // recurses, ISerializable is serialized, types whose full name
                                // starts with System.Collections.Generic or
                                // System.Data.DataRelationCollection are skipped silently, and
                                // everything else is matched on its simple type name.
                                var type = prop.PropertyType;
                                if (TypeCache.IymwDictionary.Type.IsAssignableFrom(type))
                                {
                                    var asDict = (IymwDictionary)val;
                                    Add(asDict, asDict.ListType, prop.Name + ".");
                                }
                                else if (typeof(ISerializable).IsAssignableFrom(type))
                                {
                                    Add(keyPrefix + prop.Name, val == null ? "" : ((ISerializable)val).Serialize());
                                }
                                else if (!type.FullName.StartsWith("System.Collections.Generic", StringComparison.OrdinalIgnoreCase) 
                                    && !type.FullName.StartsWith("System.Data.DataRelationCollection", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Matching uses Type.Name only, so a type with one of these
                                    // names in any namespace is treated the same. The solvodex
                                    // wrapper names are added as text, the second group is
                                    // skipped, and any unlisted name throws InvalidValueException.
                                    switch (type.Name)
                                    {
                                        case "solvodexObject":
                                        case "solvodexBoolean":
                                        case "solvodexString":
                                        case "solvodexInteger":
                                        case "solvodexDecimal":
                                            Add(keyPrefix + prop.Name, val.Nz());
                                            break;
                                        case "clsPrimaryKey":
                                        case "clsBase":
                                        case "clsBase_List":
                                        case "KVP_Value_List":
                                        case "clsBase_LowLevel":
                                        case "solvodexSQL_LowLevel":
                                        case "List`1":
                                        case "solvodexSQL":
                                        case "IAwsEncryptionClient":
                                        case "Type":
                                            break;
                                        default:
                                            throw new InvalidValueException($"{$"Unknown Property: {prop.Name}, Type: {type.Name} (Dictionary)"}");
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        throw new NotSupportedException();
                }
                return this;
            }
            catch (Exception ex)
            {
                // Logged, then rethrown with a bare throw so the original stack trace is kept.
                modLogger.Logger.LogException(ex, nameof(Add));
                throw;
            }
        }

        /// <summary>
        /// Each string is both key and value, so ["a", "A"] adds a→a and then only logs "A",
        /// because key and value match ignoring case.
        /// </summary>
        public solvodexDictionary Add(List<string> source)
        {
            foreach (var val in source)
            {
                Add(val, val);
            }
            return this;
        }

        /// <summary>
        /// A missing key is inserted through Add. An existing key has its value replaced, or, with
        /// updateOnlyIfEmpty, replaced only when the stored value is null or empty. Writes to an
        /// existing key use the base indexer and never reach the duplicate handling.
        /// </summary>
        public void AddOrUpdate(string checkKey, string value, bool updateOnlyIfEmpty = false)
        {
            if (ContainsKey(checkKey))
            {
                if (updateOnlyIfEmpty)
                {
                    if (base[checkKey].IsNullOrEmpty())
                    {
                        base[checkKey] = value;
                    }
                }
                else
                {
                    base[checkKey] = value;
                }
            }
            else
            {
                Add(checkKey, value);
            }
        }

        /// <summary>
        /// Does nothing when the key is absent; the key is compared ignoring case.
        /// </summary>
        public void RemoveIfExists(string key)
        {
            if (ContainsKey(key))
            {
                Remove(key);
            }
        }

        /// <summary>
        /// Unlike the indexer, a missing key does not throw: the null left by the base TryGetValue
        /// is passed to Nz.
        /// </summary>
        public string TryGetValue(string key)
        {
            TryGetValue(key, out var value);
            return value.Nz();
        }


        /// <summary>
        /// Trims the result of TryGetValue(key).
        /// </summary>
        public string TryGetValue_Trim(string key)
        {
            return TryGetValue(key).Trim();
        }

        public string TryGetValue_Trim(params string[] keys)
        {
            return TryGetValue(keys).Trim();
        }

        /// <summary>
        /// Returns the value of the first key that exists, so TryGetValue("ship_city", "city")
        /// reads city only when ship_city is absent. When no key exists, value holds the null left
        /// by the last failed lookup, or "" when keys is null or empty, before it goes to Nz.
        /// </summary>
        public string TryGetValue(params string[] keys)
        {
            string value = "";
            if (keys != null)
                foreach (var key in keys)
                {
                    if (TryGetValue(key, out value)) break;
                }
            return value.Nz();
        }

        /// <summary>
        /// Only suppresses finalization; the pairs are not cleared and the shared caches are left
        /// as they are.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the cached field map for objectType, building it on the first request from the
        /// public instance fields keyed by name, ignoring case. On a miss two threads may both
        /// build a map; TryAdd keeps the first, and the other thread returns its own equal copy.
        /// Fields whose names differ only by case make ToDictionary throw ArgumentException.
        /// </summary>
        public static Dictionary<string, FieldInfo> CachedFields(Type objectType)
        {
            Dictionary<string, FieldInfo> returnDict;
            Dictionary<string, FieldInfo> fieldInfos = null;
            if (solvodexDictionary.fieldInfoDict.TryGetValue(objectType, out fieldInfos))
            {
                returnDict = fieldInfos;
                return returnDict;
            }
            var fieldInfos2 = objectType.GetFields(BindingFlags.Instance | BindingFlags.Public).ToDictionary(x => x.Name, x => x, StringComparer.OrdinalIgnoreCase);
            solvodexDictionary.fieldInfoDict.TryAdd(objectType, fieldInfos2);
            returnDict = fieldInfos2;
            return returnDict;
        }

        /// <summary>
        /// Same caching for public instance properties; properties whose names differ only by case
        /// make ToDictionary throw ArgumentException.
        /// </summary>
        public static Dictionary<string, PropertyInfo> CachedProperties(Type objectType)
        {
            Dictionary<string, PropertyInfo> returnDict;
            Dictionary<string, PropertyInfo> propertyInfos = null;
            if (solvodexDictionary.propertyInfoDict.TryGetValue(objectType, out propertyInfos))
            {
                returnDict = propertyInfos;
                return returnDict;
            }
            var propertyInfos2 = objectType.GetProperties(BindingFlags.Instance | BindingFlags.Public).ToDictionary(x => x.Name, x => x, StringComparer.OrdinalIgnoreCase);
            solvodexDictionary.propertyInfoDict.TryAdd(objectType, propertyInfos2);
            returnDict = propertyInfos2;
            return returnDict;
        }
    }
}
