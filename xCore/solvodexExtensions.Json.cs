/*
 * Static helpers for dictionaries, lists, JSON and XML conversion, exception chains, web
 * responses, string wiping and secure strings. Most JSON writing funnels through one generic
 * ToJSON that builds JsonSerializerSettings from its arguments; the other ToJSON, ToJSON_Formatted
 * and JSON-lines overloads only supply defaults. JSON reading goes through DeserializeJSON, and
 * the flattening helpers recurse over nested objects to build one flat string dictionary. Many
 * methods log Enter and Exit, record a caught exception with ProjectData.SetProjectError, and then
 * either rethrow what Logger.LogException_LogOnly returns or clear the error and go on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Microsoft.AspNetCore.Http;
using Microsoft.VisualBasic.CompilerServices;
using static xCore.modLogger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace xCore
{
    public static partial class solvodexExtensions
    {
        /// <summary>
        /// Returns a new dictionary with every key and value trimmed, and leaves the input
        /// unchanged; a null input gives an empty dictionary. Keys that become equal after
        /// trimming, such as " a" and "a", make Add throw, and so does a null key.
        /// </summary>
        public static solvodexDictionary TrimAll(solvodexDictionary data)
        {
            var updatedDic = new solvodexDictionary();

            if (data is object)
            {
                foreach (var kvp in data)
                    updatedDic.Add(kvp.Key?.Trim(), kvp.Value?.Trim());
            }

            return updatedDic;
        }

        /// <summary>
        /// Copies each pair into data through the indexer, so existing keys are overwritten and
        /// later duplicates in additionalValues win over earlier ones. A null additionalValues does
        /// nothing, while a null data throws; either failure is logged and the exception returned
        /// by the logger is thrown.
        /// </summary>
        public static void AddOrUpdateRange<K, V>(this Dictionary<K, V> data, IEnumerable<KeyValuePair<K, V>> additionalValues)

        {
            try
            {
                Logger.Log("Enter", "AddOrUpdateRange");

                if (data == null)
                {
                    throw new Exception("Data cannot be null");
                }

                if (additionalValues != null)
                {
                    foreach (KeyValuePair<K, V> kvp in additionalValues)
                        data[kvp.Key] = kvp.Value;
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                throw Logger.LogException_LogOnly(lex, "AddOrUpdateRange");
            }
            finally
            {
                Logger.Log("Exit", "AddOrUpdateRange");
            }
        }

        // source: https://stackoverflow.com/questions/7244699/c-sharp-dictionary-drop-all-keyvaluepairs-based-on-the-key-and-value-of-anot
        /// <summary>
        /// Removes multiple keys from a dictionary and only removes if the value matches
        /// </summary>
        /// <typeparam name="K"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="data"></param>
        /// <param name="dataToRemove"></param>
        /// <param name="matchValue">(default = true) Only remove if the value matches</param>
        public static void RemoveRange<K, V>(IDictionary<K, V> data, IDictionary<K, V> dataToRemove, bool matchValue = true)
        {
            // Enumerates dataToRemove and removes from data, so the two dictionaries must be
            // different instances; keys missing from data are skipped.
            foreach (var itemToRemove in dataToRemove)
            {
                if (data.ContainsKey(itemToRemove.Key))
                {
                    if (matchValue)
                    {
                        // With matchValue, the stored value's own Equals decides, so a null value
                        // stored in data throws here; for example, with data {a:1} and
                        // dataToRemove {a:2}, a is kept.
                        if (!data[itemToRemove.Key].Equals(itemToRemove.Value))
                            continue;
                    }

                    data.Remove(itemToRemove.Key);
                }
            }
        }

        // source: http://stackoverflow.com/questions/6683275/convert-nameobjectcollection-into-dictionary
        public static solvodexDictionary ToDictionary(this IDictionary collection)
        {
            // Entries are written through the indexer, so a later key equal to an earlier one
            // replaces its value rather than throwing.
            var kvpDict = new solvodexDictionary();

            var oEnum = collection.GetEnumerator();

            while (oEnum.MoveNext())
            {
                var kvp = oEnum.Current == null ? default(DictionaryEntry) : (DictionaryEntry)oEnum.Current;
                kvpDict[solvodexCore.Nz(kvp.Key, "")] = solvodexCore.Nz(kvp.Value, "");
            }

            return kvpDict;
        }

        /// <summary>
        /// Collects addresses from To first and then CC; Bcc is not read and duplicates are kept.
        /// </summary>
        public static List<string> GetAllRecipients(MailMessage message)
        {
            List<string> output = new List<string>();
            try
            {
                Logger.Log("Enter", "GetAllRecipients");

                // get "To" recipients
                foreach (MailAddress ma in message.To)
                    output.Add(ma.Address);

                // get "Cc" recipients
                foreach (MailAddress ma in message.CC)
                    output.Add(ma.Address);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers get whatever addresses were
                // gathered before the error, possibly an empty list.
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                Logger.LogException_LogOnly(lex, "GetAllRecipients");
                ProjectData.ClearProjectError();
            }
            finally
            {
                Logger.Log("Exit", "GetAllRecipients");
            }

            return output;
        }

        // source: https://stackoverflow.com/questions/10644906/performing-linq-search-on-a-case-insensitive-list-of-strings
        public static bool ContainsCaseInsensitive(List<string> source, string item)
        {
            // Ordinal comparison ignoring case, so "ABC" matches "abc" without any culture rules.
            return source.Any(p => p.Equals(item, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A null item is skipped, so the list never gains a null entry through this helper.
        /// </summary>
        public static void AddIfNotNothing<T>(List<T> source, T item)
        {
            if (item is object)
                source.Add(item);
        }

        // source: https://stackoverflow.com/questions/6800094/remove-item-from-list-list-remove-changes-neither-the-count-nor-the-contents
        public static List<T> RemoveItem<T>(List<T> source, T item)
        {
            // List.Remove takes out only the first equal element, and the same list instance is
            // returned for chaining.
            if (item is object)
                source.Remove(item);
            return source;
        }

        /// <summary>
        /// Formatting is best effort: on any parse failure the error is logged as ignored and the
        /// original text comes back unchanged.
        /// </summary>
        public static string TryFormatJson(string value)
        {
            string output;

            try
            {
                output = FormatJson(value);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                modLogger.Logger.LogIgnoredException(lex, "", "TryFormatJson");
                output = value;
                ProjectData.ClearProjectError();
            } // suppress error, IGNORE

            return output;
        }

        public static string FormatJson(string value)
        {
            try
            {
                // Parsing to a JToken and writing it Indented re-indents any valid JSON value,
                // including arrays and scalars, without a target type.
                return JToken.Parse(value).ToString(Newtonsoft.Json.Formatting.Indented);
            }
            catch (Exception ex)
            {
                // thrown from, JToken.Parse(value) - Unexpected character encountered while parsing value: <. Path '', line 1, position 303.
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                Logger.LogException_LogOnly(lex, "FormatJson");
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// Null and default-valued members are dropped, so an int property equal to 0 or a bool
        /// equal to false does not appear in the output.
        /// </summary>
        public static string ToJSON_Formatted(object value)
        {
            return ToJSON(value, Newtonsoft.Json.NullValueHandling.Ignore, Newtonsoft.Json.DefaultValueHandling.Ignore, "", Newtonsoft.Json.Formatting.Indented, null);
        }

        public static string ToJSON_Formatted(object value, DefaultValueHandling defaultValueHandling)
        {
            return ToJSON(value, Newtonsoft.Json.NullValueHandling.Ignore, defaultValueHandling, "", Newtonsoft.Json.Formatting.Indented, null);
        }

        public static string ToJSON(this object value)
        {
            return ToJSON(value, Newtonsoft.Json.NullValueHandling.Ignore, Newtonsoft.Json.DefaultValueHandling.Ignore, "", Newtonsoft.Json.Formatting.None, null);
        }

        /// <summary>
        /// The contract resolver comes from CustomContractResolver.CachedResolver, with
        /// ignoreBlankProperties passed through to it.
        /// </summary>
        public static string ToJSON(this object value, NullValueHandling nullValueHandling, DefaultValueHandling defaultValueHandling, bool ignoreBlankProperties = false)
        {
            return ToJSON(value, nullValueHandling, defaultValueHandling, "", Newtonsoft.Json.Formatting.None, CustomContractResolver.CachedResolver(false, ignoreBlankProperties));
        }

        public static string ToJSON_Redshift(object value)
        {
            // Same compact, null- and default-skipping output, but serialized with
            // CustomContractResolver.LowercaseContractResolver.
            return ToJSON(value, Newtonsoft.Json.NullValueHandling.Ignore, Newtonsoft.Json.DefaultValueHandling.Ignore, "", Newtonsoft.Json.Formatting.None, CustomContractResolver.LowercaseContractResolver());
        }

        public static string ToJSON_Redshift<T>(List<T> value)
        {
            // Each element is serialized on its own and the results are joined with CRLF, giving
            // one JSON document per line.
            return ToJoin(value.ConvertAll(a0 => ToJSON_Redshift(a0)), "\r\n");
        }

        public static string ToJSONL<T>(List<T> value)
        {
            // Newline-delimited JSON using the compact, null- and default-skipping ToJSON for each
            // element.
            return ToJoin(value.ConvertAll(a0 => ToJSON(a0)), "\r\n");
        }

        // https://www.newtonsoft.com/json/help/html/NullValueHandling.htm
        // https://www.newtonsoft.com/json/help/html/DefaultValueHandling.htm
        // https://stackoverflow.com/questions/2774061/convert-object-to-json-using-json-net-with-different-datetimekind-than-the-objec
        public static string ToJSON<T>(this T value, NullValueHandling nullValueHandling, DefaultValueHandling defaultValueHandling, string dateFormatString, Newtonsoft.Json.Formatting formatting, IContractResolver contractResolver)
        {
            // Central serializer used by almost every ToJSON overload in this file; a null
            // contractResolver leaves Json.NET's default contract handling in place.
            string output;
            try
            {
                // JSON.Net by default provides the date format as "2009-08-31T20:33:05.308Z"
                // To make the DateTime appear yyyy-mm-dd hh:mm:ss, set the DateFormatString to yyyy-mm-dd hh:mm:ss
                // https://www.newtonsoft.com/json/help/html/DateFormatHandling.htm
                var serializerSetting = new JsonSerializerSettings() { NullValueHandling = nullValueHandling, DefaultValueHandling = defaultValueHandling, ContractResolver = contractResolver };

                // An empty dateFormatString leaves Json.NET's default ISO 8601 date output
                // untouched.
                if (IsNotNullOrEmpty(dateFormatString))
                {
                    serializerSetting.DateFormatString = dateFormatString;
                }

                output = JsonConvert.SerializeObject(value, formatting, serializerSetting);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                // Serialization errors, such as self-referencing loops, are logged and the
                // exception returned by the logger is thrown.
                throw Logger.LogException_LogOnly(lex, "ToJson");
            }

            return output;
        }

        public static string ToJSON<T>(this T value, IContractResolver contractResolver)
        {
            return ToJSON(value, Newtonsoft.Json.NullValueHandling.Ignore, Newtonsoft.Json.DefaultValueHandling.Ignore, "", Newtonsoft.Json.Formatting.None, contractResolver);
        }

        public static string ToJSON<T>(this T value, string dateFormatString)
        {
            return ToJSON(value, Newtonsoft.Json.NullValueHandling.Ignore, Newtonsoft.Json.DefaultValueHandling.Ignore, dateFormatString, Newtonsoft.Json.Formatting.None, null);
        }

        /// <summary>
        /// Uses the caller's settings as given, with no formatting argument, so indentation comes
        /// only from the settings.
        /// </summary>
        public static string ToJsonCustomSerializer<T>(T value, JsonSerializerSettings serializer)
        {
            try
            {
                return JsonConvert.SerializeObject(value, serializer);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                throw Logger.LogException_LogOnly(lex, "ToJsonCustomSerializer");
            }
        }

        public static T DeserializeJSON<T>(this string value, JsonSerializerSettings settings)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(value, settings);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                Logger.LogException_LogOnly(lex, "DeserializeJSON");
                throw;
            }
        }

        /// <summary>
        /// Returns false instead of throwing on any failure and leaves the ref argument unchanged
        /// in that case; failures still pass through DeserializeJSON's logging before being cleared
        /// here.
        /// </summary>
        public static bool TryDeserializeJson<T>(string value, ref T @object)
        {
            try
            {
                @object = DeserializeJSON<T>(value);
                return true;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                ProjectData.ClearProjectError();
                return false;
            }
        }

        public static T DeserializeJSON<T>(this string value)
        {
            try
            {
                // Uses Json.NET's default settings; any parse or conversion error is logged and
                // rethrown with its stack trace intact.
                return JsonConvert.DeserializeObject<T>(value);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                Logger.LogException_LogOnly(lex, "DeserializeJSON");
                throw;
            }
        }

        public static T DeserializeJSON<T>(this WebResponse value)
        {
            string json;

            // The whole response body is read into memory before deserializing.
            using (var sr = new StreamReader(value.GetResponseStream()))
                json = sr.ReadToEnd();

            return DeserializeJSON<T>(json);
        }

        public static void PopulateJSON<T>(string value, T target)
        {
            try
            {
                // Fills the existing target's members from the JSON instead of creating a new
                // object.
                JsonConvert.PopulateObject(value, target);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                throw Logger.LogException_LogOnly(lex, "PopulateJSON");
            }
        }

        /// <summary>
        /// With a null rootElement, Json.NET needs the JSON to have a single top-level property to
        /// act as the XML root; otherwise a root name must be given.
        /// </summary>
        public static XDocument JsonToXDocument(this string value, string rootElement = null)
        {
            // https://stackoverflow.com/questions/12814235/json-converter-that-changes-json-into-xml/12814371#12814371
            return JsonConvert.DeserializeXNode(value, rootElement);
        }

        /// <summary>
        /// Deserialize JSON obj to dictionary <string, string>
        /// </summary>
        /// <param name="json"></param>
        /// <param name="delimiter"></param>
        /// <returns></returns>
        public static solvodexDictionary DeserializeJsonToDictionary(this string json, string delimiter = "_")
        {
            try
            {
                Logger.Log("Enter", "DeserializeJsonToDictionary");

                var data = DeserializeJsonToDictionary_Prefix("", json, delimiter);

                return data;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                throw Logger.LogException_LogOnly(lex, "DeserializeJsonToDictionary");
            }
            finally
            {
                Logger.Log("Exit", "DeserializeJsonToDictionary");
            }
        }

        /// <summary>
        /// Recursive worker: each nested JObject is serialized back to JSON and parsed again with
        /// the current key as its prefix.
        /// </summary>
        private static solvodexDictionary DeserializeJsonToDictionary_Prefix(string keyPrefix, string json, string delimiter)
        {
            try
            {
                solvodexDictionary dict = new solvodexDictionary();

                // The top level must be a JSON object; an array or scalar cannot deserialize into
                // Dictionary<string, object>.
                var jsonDict = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);

                foreach (var kvp in jsonDict)
                {
                    // Key parts go through RemoveEmpty and ToJoin, so at the top level the empty
                    // keyPrefix drops out and the key is just the trimmed property name.
                    if (kvp.Value is JObject)
                        DeserializeJsonToDictionary_Prefix(ToJoin(solvodexListExtensions.RemoveEmpty(new string[] { keyPrefix, kvp.Key.Trim() }.ToList()), delimiter), ToJSON((JObject)kvp.Value), delimiter).ToList().ForEach(kvp2 => dict.Add(kvp2.Key, kvp2.Value.Trim()));
                    else
                        dict.Add(ToJoin(solvodexListExtensions.RemoveEmpty(new string[] { keyPrefix, kvp.Key.Trim() }.ToList()), delimiter), solvodexCore.Nz(kvp.Value, "").Trim());
                }

                return dict;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                throw Logger.LogException_LogOnly(lex, "DeserializeJsonToDictionary_Prefix");
            }
        }

        /// <summary>
        /// Parses any JSON text and flattens nested objects into a dictionary keyed by property
        /// path; prefix seeds the key of the outermost value.
        /// </summary>
        public static solvodexDictionary DeserializeAndFlatten(string json, bool appendNestedPrefix, string prefix = "")
        {
            try
            {
                Logger.Log("Enter", "DeserializeAndFlatten");

                var data = new solvodexDictionary();

                var jToken = JToken.Parse(json);

                // https://www.newtonsoft.com/json/help/html/DeserializeToDictionary.htm
                FillDictionaryFromJToken(data, jToken, prefix, appendNestedPrefix);

                return data;

            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                throw Logger.LogException_LogOnly(lex, "DeserializeAndFlatten");
            }
            finally
            {
                Logger.Log("Exit", "DeserializeAndFlatten");
            }
            
        }

        /// <summary>
        /// Walks objects recursively; every non-object token is cast to JValue, so an array
        /// anywhere makes the cast throw.
        /// </summary>
        private static void FillDictionaryFromJToken(Dictionary<string, string> dict, JToken token, string prefix, bool appendNestedPrefix)
        {
            try
            {
                if (token.Type == JTokenType.Object)
                {
                    foreach (JProperty prop in token.Children<JProperty>())
                    {
                        // Without appendNestedPrefix only the leaf property name is used, so
                        // {"a":{"x":1},"b":{"x":2}} yields the key x twice and Add throws; with it
                        // the key is built from the prefix, a dot and the name.
                        FillDictionaryFromJToken(dict, prop.Value, (appendNestedPrefix ? solvodexCore.IIfNotNull("", prefix, ".") : "") + prop.Name, appendNestedPrefix);
                    }
                }
                else
                {
                    // A scalar at the root is stored under the prefix passed in, empty by default.
                    dict.Add(prefix, solvodexCore.Nz(((JValue)token).Value, ""));
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                throw Logger.LogException_LogOnly(lex, "FillDictionaryFromJToken");
            }
        }

        public static DataView JsonToDataView(this string value, string[] dateTimeColumns = null, string[] decimalColumns = null)
        {
            return new DataView(JsonToDataTable(value, dateTimeColumns, decimalColumns));
        }

        /// See: https://stackoverflow.com/questions/5240566/deserializing-a-json-string-with-json-net-into-a-datatable
        public static string JsonFix(this string value, string arrayElementsName = "", string rootElementName = "")
        {
            // Any "}{" in the text, including inside string values, gets a comma inserted.
            string output = value.Replace("}{", "},{");

            if (!output.Trim().StartsWith('['))
                output = "[" + output + "]";

            // Wrap with a property for each "table", table is interpreted as a list of objects
            if ((arrayElementsName ?? "") != (""))
            {
                // The array is wrapped as a property named arrayElementsName and closed with "}";
                // rootElementName is applied only when arrayElementsName is set.
                string arrayElementsDefinition = solvodexCore.F("{{\"{0}\":", arrayElementsName);

                if (!output.ToLower().StartsWith(arrayElementsDefinition.ToLower(), StringComparison.OrdinalIgnoreCase))
                    output = arrayElementsDefinition + output + "}";

                if ((rootElementName ?? "") != "")
                    output = solvodexCore.F("{{\"{0}\":{1}}}", rootElementName, output);
            }

            return output;
        }

        public static DataTable JsonToDataTable(this string value, string[] dateTimeColumns = null, string[] decimalColumns = null)
        {
            // Null or empty input returns null rather than an empty table.
            if (IsNullOrEmpty(value))
                return null;

            // The text is normalised by JsonFix without element names, so the result stays a plain
            // array of row objects.
            DataTable dataTable = DeserializeJSON<DataTable>(JsonFix(value));

            if (dateTimeColumns is object)
            {
                foreach (var column in dateTimeColumns)
                {
                    // Column names not present in the table are skipped silently; matching columns
                    // are passed to ConvertType.
                    if (dataTable.Columns.Contains(column))
                        ConvertType(dataTable.Columns[(string)column], TypeCache.Date.Type);
                }
            }

            if (decimalColumns is object)
            {
                foreach (var column in decimalColumns)
                {
                    if (dataTable.Columns.Contains(column))
                        ConvertType(dataTable.Columns[(string)column], TypeCache.Decimal.Type);
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Builds a table from the public properties of T in TypeDescriptor order, one column per
        /// property and one row per item.
        /// </summary>
        public static DataTable JsonToDataTable<T>(this IList<T> data)
        {
            // Code from https://stackoverflow.com/questions/16536490/converting-a-c-sharp-list-to-a-datatable

            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));

            var table = new DataTable();

            for (int i = 0, loopTo = properties.Count - 1; i <= loopTo; i++)
            {
                PropertyDescriptor property = properties[i];
                table.Columns.Add(property.Name, property.PropertyType);
            }

            // A single values buffer is reused for every row; Rows.Add copies the values into the
            // new row, so reusing it does not alter earlier rows.
            object[] values = new object[(properties.Count - 1) + 1];
            foreach (T item in data)
            {
                for (int i = 0, loopTo1 = values.Length - 1; i <= loopTo1; i++)
                    values[i] = properties[i].GetValue(item);
                table.Rows.Add(values);
            }

            return table;
        }

        /// <summary>
        /// Serializes with XmlSerializer for the runtime type of value, so a null value throws and
        /// is logged.
        /// </summary>
        public static string ToXML(object value, bool specifyNamespaces = false, bool omitXmlDeclaration = false)
        {
            string output;

            try
            {
                Logger.Log("Enter", "ToXML");

                // Because a StringWriter is used, the XML declaration, when not omitted, reports
                // utf-16 encoding.
                using (var ms = new StringWriter())
                {
                    var settings = new XmlWriterSettings();

                    settings.OmitXmlDeclaration = omitXmlDeclaration;

                    using (XmlWriter xw = XmlWriter.Create(ms, settings))
                    {
                        var xser = new XmlSerializer(value.GetType());
                        var ns = new XmlSerializerNamespaces();

                        // Adding the empty prefix and namespace pair stops XmlSerializer from
                        // emitting its default xsi and xsd namespace declarations.
                        if (specifyNamespaces)
                            ns.Add("", "");

                        xser.Serialize(xw, value, ns);
                        output = ms.ToString();
                        return output;
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                throw Logger.LogException_LogOnly(lex, "ToXML");
            }
            finally
            {
                Logger.Log("Exit", "ToXML");
            }
        }

        public static T DeserializeXML<T>(string value)
        {
            T output;

            try
            {
                Logger.Log("Enter", "DeserializeXML");

                using (StringReader reader = new StringReader(value))
                {
                    var xser = new XmlSerializer(typeof(T));
                    // XmlSerializer returns object; Conversions.ToGenericParameter turns it into
                    // T.
                    output = (T)Conversions.ToGenericParameter<T>(xser.Deserialize(reader));
                    return output;
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                throw Logger.LogException_LogOnly(lex, "DeserializeXML");
            }
            finally
            {
                Logger.Log("Exit", "DeserializeXML");
            }
        }

        /// <summary>
        /// Produces a fragment with no root element, one element per entry, in enumeration order;
        /// an empty dictionary gives "".
        /// </summary>
        public static string DictionaryToXML(this solvodexDictionary data)
        {
            string output = "";

            foreach (var a in data)
                output += solvodexCore.F("<{0}>{1}</{0}>", a.Key, SecurityElement.Escape(a.Value));

            return output;
        }

        /// <summary>
        /// XElement checks each key as an XML name, so a key such as "1a" or one containing a space
        /// throws, while values are escaped when the text is written.
        /// </summary>
        public static string ToXML(solvodexDictionary data, string rootName)
        {
            // https://stackoverflow.com/questions/9650411/how-to-convert-keyvaluepairstring-string-to-xelement

            var xml = new XElement(rootName,
                         from kvp in data
                         select new XElement(kvp.Key, kvp.Value));

            return xml.ToString();
        }

        public static string GetFirstNodeName(string xml)
        {
            // The first descendant of a parsed document is its root element, so this returns the
            // root's local name without its namespace.
            return XDocument.Parse(xml).Descendants().FirstOrDefault().Name.LocalName;
        }

        /// <summary>
        /// Gets the true innermost exception
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static Exception InnermostException(Exception ex)
        {
            Exception lex = ex;

            while (lex.InnerException is object)
                lex = lex.InnerException;

            return lex;
        }

        /// <summary>
        /// Unwraps only while the current exception is exactly AggregateException, stopping at the
        /// first non-aggregate exception or at an aggregate with no inner exception.
        /// </summary>
        public static Exception NonAggregateInnerException(Exception ex)
        {
            Exception lex = ex;

            while (lex.InnerException is object && (lex.GetType() == typeof(AggregateException)))
                lex = lex.InnerException;

            return lex;
        }

        /// <summary>
        /// Checks ex itself first and then each inner exception; the type must match T exactly, so
        /// subclasses of T are not returned, and null comes back when none match.
        /// </summary>
        public static T FirstInnerException<T>(this Exception ex)
            where T : System.Exception
        {
            Exception lex = ex;

            do
            {
                if (lex.GetType() == typeof(T))
                    return (T)lex;

                lex = lex.InnerException;
            }
            while (lex is object);

            return null;
        }

        public static int HttpStatusCode(WebException ex)
        {
            var response = ex.Response as HttpWebResponse;

            // Returns 0 when there is no HTTP response, for example on a connection failure, so 0
            // marks "no status".
            return response == null ? 0 : (int)response.StatusCode;
        }

        public static string HttpStatusDescription(WebException ex)
        {
            var response = ex.Response as HttpWebResponse;

            return response == null ? "" : response?.StatusDescription;
        }

        /// <summary>
        /// Returns the error response body as text, or "" when the exception carries no response.
        /// </summary>
        public static string ResponseMessage(WebException ex)
        {
            if (ex.Response is null)
                return "";
            else
            {
                using (var sr = new StreamReader(ex.Response.GetResponseStream()))
                    return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Wipe input by X's https://stackoverflow.com/questions/3838960/how-do-i-clean-up-strings-in-net
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Wipe(ref string value)
        {
            // Replaces the caller's reference with a run of x characters of the same length, for
            // example "abc" becomes "xxx"; a null string throws.
            value = "".PadLeft(value.Length, 'x');
            return value;
        }

        public static void Wipe(ref solvodexDictionary source)
        {
            // https://stackoverflow.com/questions/3838960/how-do-i-clean-up-strings-in-net
            foreach (var key in source.Keys.ToList())
            {
                string value = source[key];
                source[key] = Wipe(ref value);
            }

            // Note: this is not secure, consider wiping entire dictionary
            source.Clear();
        }

        public static void Wipe(ref NameValueCollection source)
        {
            // https://stackoverflow.com/questions/3838960/how-do-i-clean-up-strings-in-net
            foreach (var key in source.AllKeys)
            {
                // Multiple values under one key are combined by ToJoinComma and replaced by a
                // single run of x characters before the collection is cleared.
                string value = ToJoinComma(source.GetValues(key));
                source.Set(key, Wipe(ref value));
            }

            source.Clear();
        }

        // Reff: https://www.c-sharpcorner.com/blogs/secure-string-handling-in-C-Sharp-and-DotNetCore
        public static SecureString ToSecureString(ref string value)
        {
            var securePwd = new SecureString();

            // The value is trimmed first, so leading and trailing whitespace never reaches the
            // secure string; the caller's string is not changed.
            string trimmedValue = value.Trim();  // B/c checking the length of the property goes through the get_length method, so calling it more than 
            for (int i = 0, loopTo = trimmedValue.Length - 1; i <= loopTo; i++)
            {
                char c = trimmedValue[i];
                securePwd.AppendChar(c);
            }  // once will make the script execution time to slow down
            // MakeReadOnly prevents any further appends to the returned instance.
            securePwd.MakeReadOnly();
            return securePwd;
        }

        /// <summary>
        /// Copies the secure string into an unmanaged buffer, builds a managed string from it and
        /// frees the buffer; a null input returns "".
        /// </summary>
        public static string ToUnsecureString(ref SecureString value)
        {
            string output;

            if (value is null)
                output = "";
            else
            {
                IntPtr valuePtr = IntPtr.Zero;
                try
                {
                    valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
                    output = Marshal.PtrToStringUni(valuePtr);
                }
                finally
                {
                    // ZeroFreeGlobalAllocUnicode zeroes the unmanaged copy before freeing it, so
                    // only the returned managed string holds the text.
                    Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
                }
            }

            return output;
        }

        public static string GetInputStream(HttpRequest Request)
        {
            try
            {
                // Capture the submitted data (used in rebuilding form if errors thrown)
                // http://stackoverflow.com/questions/3765497/getting-the-raw-request-body-with-asp-net
                return new StreamReader(Request.Body).ReadToEndAsync().Result.Trim();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                throw Logger.LogException_LogOnly(lex, "GetInputStream");
            }
        }

        /// <summary>
        /// Logs the exception prefixed with the forwarded client address and a tab, and returns
        /// what the logger returns so the caller can throw it.
        /// </summary>
        public static Exception LogException(HttpRequest Request, Exception Ex)
        {
            try
            {
                // save and store exception & request, return orig exception so it can be re-thrown
                return Logger.LogException(UserHostAddress_Forwarded(Request) + "\t", Ex, "LogException");
            }
            catch (Exception ex)
            {
                // treat error gracefully
                ProjectData.SetProjectError(ex);
                Exception lex = ex;
                Logger.LogException_LogOnly(lex, "LogException");
                ProjectData.ClearProjectError();
                // If logging itself fails, that failure is logged and the original exception is
                // returned so the caller's rethrow still works.
                return Ex;
            }
        }

        public static string UrlScheme_Forwarded(HttpRequest Request)
        {
            // Takes the scheme from the request as reported by Request.Scheme, passed through
            // solvodexCore.Nz with "".
            return solvodexCore.Nz(Request.Scheme, "");
        }
    }
}
