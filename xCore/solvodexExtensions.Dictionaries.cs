/*
 * Converts DataTables into CSV text, CSV streams, CSV files and fixed-width text tables, reshapes
 * DataTable columns, and builds solvodexDictionary instances from XML, NameValueCollections and
 * reflected objects. The CSV writers share one quoting rule: the qualifier wraps each cell, and
 * any qualifier inside the text is doubled. ToCsv builds the whole text in memory, SaveAsCsv
 * writes that text to disk, and ToCsvStream writes row by row into a MemoryStream. Attribute
 * checks go through CachedIsDefined, whose lazily created two-level concurrent cache is the only
 * static state and is shared by the Is...Defined helpers. Several methods log entry and exit, and
 * record an exception in the Visual Basic project error before rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.IO;
using System.Text;
using System.Collections.Concurrent;
using System.Threading;
using System.Data;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace xCore
{
    public static partial class solvodexExtensions
    {
        /// <summary>
        /// Returns the whole table as one string: an optional header line, then one line per row,
        /// each ending with a newline. A null or empty textQualifier turns quoting off. Otherwise,
        /// with the default quote, the value He said "hi" is written as "He said ""hi""".
        /// </summary>
        public static string ToCsv(this DataTable data, bool includeColumnHeaders = true, bool keepNumericColumnTypes = false, string textQualifier = "\"")
        {
            try
            {
                modLogger.Logger.Log("Enter", "ToCsv");
                
                StringBuilder sb = new StringBuilder();

                if (includeColumnHeaders)
                {
                    // Header names are qualified and escaped the same way as the data text, so a
                    // comma in a column name keeps the header aligned with the data rows.
                    IEnumerable<string?>? headerCells = data.Columns.Cast<DataColumn>().Select((DataColumn column) => string.IsNullOrEmpty(textQualifier) ? column.ColumnName : textQualifier + column.ColumnName.Replace(textQualifier, textQualifier + textQualifier) + textQualifier);
                    sb.AppendLine(string.Join(",", headerCells));
                }

                // Ordinals of columns whose values are written bare, without the qualifier. The
                // set stays empty unless keepNumericColumnTypes is set, so by default every cell
                // is quoted.
                HashSet<int> numericOrdinals = new HashSet<int>();
                if (keepNumericColumnTypes)
                {
                    foreach (DataColumn column in data.Columns)
                    {
                        if (solvodexCore.IsNumericType(column.DataType))
                        {
                            numericOrdinals.Add(column.Ordinal);
                        }
                    }
                }

                Func<string, string> qualify = (string text) => string.IsNullOrEmpty(textQualifier) ? text : textQualifier + text.Replace(textQualifier, textQualifier + textQualifier) + textQualifier;

                foreach (DataRow row in data.Rows)
                {
                    object[] itemValues = row.ItemArray;
                    // The Select index i is the position in ItemArray, which lines up with
                    // DataColumn.Ordinal, so it can be checked against numericOrdinals. DBNull
                    // values give an empty string through ToString.
                    IEnumerable<string?>? cells = itemValues.Select(delegate (object v, int i)
                    {
                        if (numericOrdinals.Contains(i))
                        {
                            return RuntimeHelpers.GetObjectValue(v).ToString();
                        }
                        return qualify.Invoke(RuntimeHelpers.GetObjectValue(v).ToString());
                    });
                    sb.AppendLine(string.Join(",", cells));
                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Records the exception in the Visual Basic Err object, logs it, and rethrows it
                // with its original stack.
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                modLogger.Logger.LogException_LogOnly(ex2, "ToCsv");
                throw;
            }
            finally
            {
                // Runs on success and on failure, so every Enter log entry is paired with an Exit
                // entry.
                modLogger.Logger.Log("Exit", "ToCsv");
            }
        }

        /// <summary>
        /// Produces the same CSV layout as ToCsv, but writes each line to a MemoryStream as UTF-8.
        /// Because the writer begins at position zero and Encoding.UTF8 carries a preamble, the
        /// stream starts with a byte order mark. The caller owns the returned stream and must
        /// dispose of it.
        /// </summary>
        public static MemoryStream ToCsvStream(DataTable data, bool includeColumnHeaders = true, bool keepNumericColumnTypes = false, string textQualifier = "\"")
        {
            try
            {
                modLogger.Logger.Log("Enter", "ToCsvStream");

                var stream = new MemoryStream();
                // leaveOpen keeps the MemoryStream usable after the writer is disposed at the end
                // of this block. Without it, the returned stream would already be closed.
                using (var writer = new StreamWriter(stream, Encoding.UTF8, 1024, leaveOpen: true))
                {
                    // One builder is reused for the header and for every row, and it is cleared
                    // before each line is assembled.
                    var sb = new StringBuilder(4096);

                    if (includeColumnHeaders)
                    {
                        sb.Clear();
                        for (int i = 0; i < data.Columns.Count; i++)
                        {
                            if (i > 0) sb.Append(',');
                            sb.Append(string.IsNullOrEmpty(textQualifier) ? data.Columns[i].ColumnName : textQualifier + data.Columns[i].ColumnName.Replace(textQualifier, textQualifier + textQualifier) + textQualifier);
                        }
                        writer.WriteLine(sb.ToString());
                    }

                    var numericOrdinals = new HashSet<int>();
                    if (keepNumericColumnTypes)
                    {
                        foreach (DataColumn column in data.Columns)
                        {
                            if (solvodexCore.IsNumericType(column.DataType))
                                numericOrdinals.Add(column.Ordinal);
                        }
                    }

                    Func<string, string> qualify = (string text) => string.IsNullOrEmpty(textQualifier) ? text : textQualifier + text.Replace(textQualifier, textQualifier + textQualifier) + textQualifier;

                    foreach (DataRow row in data.Rows)
                    {
                        sb.Clear();
                        for (int i = 0; i < data.Columns.Count; i++)
                        {
                            if (i > 0) sb.Append(',');

                            // Reads the cell by index, so position i must match the column
                            // ordinal, as it does for DataRow indexers.
                            object value = RuntimeHelpers.GetObjectValue(row[i]);

                            if (keepNumericColumnTypes && numericOrdinals.Contains(i))
                                sb.Append(value.ToString());
                            else
                                sb.Append(qualify(value.ToString()));
                        }
                        writer.WriteLine(sb.ToString());
                    }

                    // Pushes the buffered text into the stream before the stream position is reset
                    // below.
                    writer.Flush();
                }

                // Rewinds the stream so the caller reads from the first byte, not from the end
                // where writing stopped.
                stream.Position = 0;
                return stream;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                modLogger.Logger.LogException_LogOnly(ex2, "ToCsvStream");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ToCsvStream");
            }
        }

        /// <summary>
        /// Writes the ToCsv text with File.WriteAllText, which replaces an existing file and uses
        /// UTF-8 without a byte order mark. Output from this method therefore differs from
        /// ToCsvStream in that one preamble.
        /// </summary>
        public static void SaveAsCsv(DataTable data, string filePath, bool includeColumnHeaders = true, bool keepNumericColumnTypes = false, string textQualifier = "\"")
        {
            try
            {
                modLogger.Logger.Log("Enter", "SaveAsCsv");

                File.WriteAllText(filePath, ToCsv(data, includeColumnHeaders, keepNumericColumnTypes, textQualifier));
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                // Uses LogException here, not the LogOnly variant used by the other CSV methods,
                // and then rethrows the original exception.
                modLogger.Logger.LogException(ex2, "SaveAsCsv");
                throw;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "SaveAsCsv");
            }
        }

        /// <summary>
        /// Keeps the older extension-style signature working by forwarding every argument unchanged
        /// to SaveAsCsv.
        /// </summary>
        [Obsolete("Use 'SaveAsCsv'")]
        public static void ToCsv(this DataTable data, string filePath, bool includeColumnHeaders = true, bool keepNumericColumnTypes = false, string textQualifier = "\"")
        {
            SaveAsCsv(data, filePath, includeColumnHeaders, keepNumericColumnTypes, textQualifier);
        }

        /// <summary>
        /// Changes a column's type by adding a column named name_New of the target type and copying
        /// every value into it, letting the DataColumn convert on assignment. It then removes the
        /// old column, takes over its name and moves to its old position. Columns.Add throws if a
        /// column named name_New already exists.
        /// </summary>
        public static void ConvertType(DataColumn dc, Type convertTo)
        {
            try
            {
                modLogger.Logger.Log("Enter", "ConvertType");
                
                // The ordinal, table and name are captured first because dc is detached once it is
                // removed below.
                int ordinal = dc.Ordinal;
                DataTable table = dc.Table;
                string columnName = dc.ColumnName;
                table.Columns.Add(columnName + "_New", convertTo);
                // A DataView over the table is enumerated here rather than the Rows collection.
                foreach (DataRowView row in new DataView(table))
                {
                    row[columnName + "_New"] = RuntimeHelpers.GetObjectValue(row[columnName]);
                }

                table.Columns.Remove(dc);
                table.Columns[columnName + "_New"].ColumnName = columnName;
                // Removing the old column shifts the later ordinals down, and the new column was
                // appended at the end, so it is moved back to the original index.
                table.Columns[columnName].SetOrdinal(ordinal);
                return;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                // Throws whatever exception the logging call returns, instead of rethrowing the
                // caught one.
                throw modLogger.Logger.LogException_LogOnly(ex2, "ConvertType");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ConvertType");
            }
        }

        /// <summary>
        /// Removes every column in which no row has a value that differs from the empty string,
        /// comparing case-insensitively after Nz with an empty default. A table with no rows loses
        /// all its columns, because hasValue stays false for each one.
        /// </summary>
        public static void RemoveBlankColumns(DataTable data)
        {
            List<DataColumn> blankColumns = new List<DataColumn>();
            foreach (DataColumn column in data.Columns)
            {
                bool hasValue = false;
                foreach (DataRow row in data.Rows)
                {
                    if (string.Compare(solvodexCore.Nz(RuntimeHelpers.GetObjectValue(row[column.ColumnName]), ""), "", true) != 0)
                    {
                        hasValue = true;
                        break;
                    }
                }
                if (!hasValue)
                {
                    blankColumns.Add(column);
                }
            }
            // Removal happens only after the scan, since changing Columns while the foreach above
            // enumerates it would make the enumerator throw.
            blankColumns.ForEach(delegate (DataColumn c)
            {
                data.Columns.Remove(c);
            });
        }

        /// <summary>
        /// Renders the table as a boxed text grid. Each column is as wide as the longest of its
        /// caption and its cell texts, numeric columns are right-aligned, and all other columns are
        /// left-aligned. For widths 3 and 5 the border line is +---+-----+.
        /// </summary>
        public static string ToTextTable(DataTable data, bool addCommasForNumericColumns)
        {
            // Builds a thousands-separator format that keeps the decimal's own scale. Byte 2 of
            // the flags word from decimal.GetBits holds the scale, so 1234.50m has scale 2 and
            // gets "#,###.##", which prints 1,234.5.
            Func<decimal, string> getFormat = delegate (decimal value)
            {
                string format = "#,###";
                byte scale = BitConverter.GetBytes(decimal.GetBits(value)[3])[2];
                if (scale > 0)
                {
                    format = format + "." + new string('#', (int)scale);
                }
                return format;
            };
            string separator = "+";
            Dictionary<int, int> columnWidths = new Dictionary<int, int>();

            foreach (DataColumn column in data.Columns)
            {
                int ordinal = data.Columns[column.ColumnName].Ordinal;
                int width = column.Caption.Length;
                foreach (DataRow row in data.Rows)
                {
                    int length = solvodexCore.Nz(RuntimeHelpers.GetObjectValue(row[ordinal]), "").Length;
                    // When commas are on, the width must be measured on the formatted text, since
                    // 1234567 gains two separators and becomes 1,234,567.
                    if (addCommasForNumericColumns && In(column.DataType, TypeCache.Integer.Type, TypeCache.Decimal.Type))
                    {
                        decimal value = solvodexCore.NzDec(RuntimeHelpers.GetObjectValue(row[ordinal]), Decimal.Zero);
                        length = Strings.Format(value, getFormat(value)).Length;
                    }
                    width = Math.Max(width, length);
                }
                // Widths are keyed by ordinal, and the later loops look them up by the column
                // index.
                columnWidths.Add(ordinal, width);
                separator = separator + new string('-', width) + "+";
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(separator);
            for (int i = 0; i <= data.Columns.Count - 1; i = checked(i + 1))
            {
                // Every cell starts with a bar, and only the last cell also gets the closing bar,
                // so each line has columns+1 bars.
                sb.Append("|" + data.Columns[i].Caption.PadRight(columnWidths[i]) + ((i == data.Columns.Count - 1) ? "|" : ""));
            }
            sb.AppendLine("");
            sb.AppendLine(separator);
            for (int i = 0; i <= data.Rows.Count - 1; i = checked(i + 1))
            {
                for (int counter = 0; counter <= data.Columns.Count - 1; counter = checked(counter + 1))
                {
                    object value = RuntimeHelpers.GetObjectValue(data.Rows[i][counter]);
                    string cell = "";
                    // Integer and Decimal columns are right-aligned whether or not commas are
                    // added. Only the formatting of their text depends on the flag.
                    if (In(data.Columns[counter].DataType, TypeCache.Integer.Type, TypeCache.Decimal.Type))
                    {
                        if (addCommasForNumericColumns)
                        {
                            value = Strings.Format(value, getFormat(solvodexCore.NzDec(RuntimeHelpers.GetObjectValue(value), Decimal.Zero)));
                        }
                        cell = solvodexCore.Nz(RuntimeHelpers.GetObjectValue(value), "").PadLeft(columnWidths[counter]);
                    }
                    else
                    {
                        cell = solvodexCore.Nz(RuntimeHelpers.GetObjectValue(value), "").PadRight(columnWidths[counter]);
                    }
                    sb.Append("|" + cell + ((counter == data.Columns.Count - 1) ? "|" : ""));
                }
                sb.AppendLine();
            }
            sb.AppendLine(separator);
            return sb.ToString();
        }

        /// <summary>
        /// Adds each direct child of the XML root element as a key with its text value. An empty
        /// string leaves data unchanged. Enumerable.ToDictionary throws when two children share a
        /// name, so repeated elements fail before anything is added.
        /// </summary>
        public static solvodexDictionary FromXML(solvodexDictionary data, string xml)
        {
            try
            {
                if (string.Compare(xml, "", true) != 0)
                {
                    Dictionary<string, string> dictionary = XElement.Parse(xml).Elements().ToDictionary((XElement el) => solvodexCore.Nz(el.Name, ""), (XElement el) => solvodexCore.Nz(el.Value, ""));
                    foreach (KeyValuePair<string, string> item in dictionary)
                    {
                        data.Add(item.Key, item.Value);
                    }
                }
                return data;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                // Throws the exception returned by LogException rather than the caught one.
                throw modLogger.Logger.LogException(ex2, "FromXML");
            }
        }

        /// <summary>
        /// Finds the first element named node anywhere below the document root and passes its XML
        /// to the overload above, so that element's children become entries. If no element matches,
        /// data is returned unchanged.
        /// </summary>
        public static solvodexDictionary FromXML(solvodexDictionary data, string xml, string node)
        {
            XDocument xDocument = XDocument.Parse(xml);
            if (xDocument.Root.Descendants(node).Count() == 0)
            {
                return data;
            }
            return FromXML(data, xDocument.Root.Descendants(node).ElementAtOrDefault(0).ToString());
        }

        /// <summary>
        /// Accepts either a single root element or a fragment of sibling elements. A fragment such
        /// as &lt;a&gt;1&lt;/a&gt;&lt;b&gt;2&lt;/b&gt; fails the first parse with XmlException and
        /// is retried wrapped in a synthetic root element.
        /// </summary>
        public static solvodexDictionary XMLToDictionary(this string xml)
        {
            Dictionary<string, string> dictionary;
            solvodexDictionary result = new solvodexDictionary();
            try
            {
                dictionary = XElement.Parse(xml).Elements().ToDictionary((XElement el) => solvodexCore.Nz(el.Name, ""), (XElement el) => solvodexCore.Nz(el.Value, ""));
            }
            catch (System.Xml.XmlException ex)
            {
                ProjectData.SetProjectError(ex);
                // The retry has no handler of its own, so XML that still cannot be parsed surfaces
                // as an XmlException from here.
                dictionary = XElement.Parse($"<root>{xml}</root>").Elements().ToDictionary((XElement el) => solvodexCore.Nz(el.Name, ""), (XElement el) => solvodexCore.Nz(el.Value, ""));
                // Clears the Err state set just above, because the fallback parse succeeded.
                ProjectData.ClearProjectError();
            }

            result.Clear();
            foreach (KeyValuePair<string, string> item in dictionary)
            {
                result.Add(item.Key, item.Value);
            }
            return result;
        }

        /// <summary>
        /// Parses the string as a whole document, so it needs exactly one root element, and then
        /// flattens it through ToDictionary_AllDescendants.
        /// </summary>
        public static solvodexDictionary XMLToDictionary_AllDescendants(string value, bool getAttributeAsValue)
        {
            return ToDictionary_AllDescendants(XDocument.Parse(value), getAttributeAsValue);
        }

        /// <summary>
        /// Flattens every leaf element, meaning any element with no child elements, into one key
        /// per element. Repeated names get numbered suffixes. With getAttributeAsValue, the value
        /// is the element's first attribute, and leaves without attributes are skipped.
        /// </summary>
        public static solvodexDictionary ToDictionary_AllDescendants(XDocument value, bool getAttributeAsValue)
        {
            solvodexDictionary result = new solvodexDictionary();
            foreach (XElement xelem in from p in value.Descendants()
                                       where !p.HasElements
                                       select p)
            {
                int suffix = 0;
                string key = xelem.Name.LocalName;
                // suffix starts at 0 for each element, and each probe increments it. The Max
                // expression always evaluates to the new counter value. Three leaves named item
                // therefore become item, item_1 and item_2.
                while (result.ContainsKey(key))
                {
                    key = xelem.Name.LocalName + "_" + Conversions.ToString(Math.Max(Interlocked.Increment(ref suffix), checked(suffix - 1)));
                }

                if (getAttributeAsValue)
                {
                    if (xelem.HasAttributes)
                    {
                        result.Add(key, xelem.FirstAttribute.Value);
                    }
                }
                else
                {
                    result.Add(key, xelem.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a solvodexDictionary from the object's fields or properties, as listType selects,
        /// and renders it with ToString(true).
        /// </summary>
        public static string ToURLEncoded(this object data, solvodexDictionary.EnumListTypes listType)
        {
            return ToDictionary(RuntimeHelpers.GetObjectValue(data), listType).ToString(true);
        }

        public static string ToURLEncoded(this IymwDictionary data)
        {
            return ToDictionary(data).ToString(true);
        }

        /// <summary>
        /// Leaves the choice of members to the solvodexDictionary constructor, based on listType.
        /// </summary>
        public static solvodexDictionary ToDictionary(this object data, solvodexDictionary.EnumListTypes listType)
        {
            return new solvodexDictionary(RuntimeHelpers.GetObjectValue(data), listType);
        }

        /// <summary>
        /// Uses the object's own ListType to decide whether fields or properties are read.
        /// </summary>
        public static solvodexDictionary ToDictionary(this IymwDictionary data)
        {
            return new solvodexDictionary(data, data.ListType);
        }

        public static solvodexDictionary ToDictionary(this string data)
        {
            return new solvodexDictionary(data);
        }

        /// <summary>
        /// Tracks lazy creation of rp. State 0 means not yet created, 2 means creation is in
        /// progress, and 1 means done. The flag object itself also serves as the lock.
        /// </summary>
        private static StaticLocalInitFlag rq;
        /// <summary>
        /// Cache of attribute checks, keyed first by member and then by attribute type, and shared
        /// by all threads.
        /// </summary>
        private static ConcurrentDictionary<MemberInfo, ConcurrentDictionary<Type, bool>> rp;

        /// <summary>
        /// Returns Attribute.IsDefined for the member and attribute type, computing each pair at
        /// most once per thread race and then serving it from rp. Each call takes the lock on rq to
        /// confirm rp exists. A re-entrant call that finds State at 2 throws
        /// IncompleteInitialization.
        /// </summary>
        public static bool CachedIsDefined(this MemberInfo memberInfo, Type attributeType)
        {
            if (rq == null)
            {
                // CompareExchange ensures that only one flag object is ever installed, even when
                // several threads arrive here at once.
                Interlocked.CompareExchange(ref rq, new StaticLocalInitFlag(), null);
            }

            lock (rq)
            {
                try
                {
                    if (rq.State == 0)
                    {
                        rq.State = 2;
                        rp = new ConcurrentDictionary<MemberInfo, ConcurrentDictionary<Type, bool>>();
                    }
                    else if (rq.State == 2)
                    {
                        throw new IncompleteInitialization();
                    }
                }
                finally
                {
                    // The finally block always marks the flag as done, including after the
                    // IncompleteInitialization throw.
                    rq.State = 1;
                }
            }

            var cache = rp;

            // First level: memberInfo
            var subCache = cache.GetOrAdd(memberInfo, (MemberInfo _) =>
                new ConcurrentDictionary<Type, bool>()
            );

            // Second level: attributeType
            if (subCache.TryGetValue(attributeType, out bool isDefined))
            {
                return isDefined;
            }

            // Two threads can both reach this line for the same pair. TryAdd keeps whichever
            // result arrives first, and both results are equal because a member's attributes do
            // not change.
            isDefined = Attribute.IsDefined(memberInfo, attributeType);
            subCache.TryAdd(attributeType, isDefined);
            return isDefined;
        }



        public static bool IsEnumAsStringDefined(this MemberInfo memberInfo)
        {
            return CachedIsDefined(memberInfo, xEnumAsString.CachedType);
        }

        public static bool IsEnumAsIntDefined(this MemberInfo memberInfo)
        {
            return CachedIsDefined(memberInfo, xEnumAsInt.CachedType);
        }

        public static bool IsDescriptionDefined(MemberInfo memberInfo)
        {
            return CachedIsDefined(memberInfo, TypeCache.DescriptionAttribute.Type);
        }

        public static bool IsAttributeDefined<T>(MemberInfo memberInfo) where T : Attribute
        {
            return CachedIsDefined(memberInfo, typeof(T));
        }

        /// <summary>
        /// Copies the collection into a new solvodexDictionary. An empty collection returns null
        /// rather than an empty dictionary. Keys for which IsNullOrEmpty is true are skipped. The
        /// indexer returns a collection's multiple values for one key joined with commas.
        /// </summary>
        public static solvodexDictionary? ToDictionary(this System.Collections.Specialized.NameValueCollection data, bool errorOnDuplicate = false, bool keyToLower = false)
        {
            if (data.Count == 0)
            {
                return null;
            }
            solvodexDictionary result = new solvodexDictionary();
            foreach (object key in data.Keys)
            {
                string? text = Conversions.ToString(key);
                if (IsNullOrEmpty(text))
                {
                    continue;
                }
                // With keyToLower, keys such as A and a collide. The first one kept wins unless
                // errorOnDuplicate makes the collision throw.
                if (keyToLower)
                {
                    text = text.ToLower();
                }
                if (errorOnDuplicate && result.ContainsKey(text))
                {
                    throw new Exception("Duplicate key - " + text + " - exists.");
                }
                if (!IsNullOrEmpty(text) && !result.ContainsKey(text))
                {
                    // The value is read with the possibly lowered key, not with the original key
                    // object.
                    result.Add(text, data[text]);
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves value to a key. If value is already a key, it is returned as is. Otherwise the
        /// first entry whose value matches it, ignoring case, gives the key. A null dictionary or
        /// no match gives an empty string.
        /// </summary>
        public static string GetDictKeyOfVal(string? value, solvodexDictionary? dict)
        {
            if (dict == null)
            {
                return "";
            }
            if (dict.ContainsKey(value))
            {
                return value;
            }
            if (dict.ContainsValue(value))
            {
                foreach (KeyValuePair<string, string> item in dict)
                {
                    if (string.Compare(item.Value, value, true) == 0)
                    {
                        return item.Key;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// A missing key gives the default value, which Nz turns into the empty-string fallback, so
        /// callers never have to test for absence.
        /// </summary>
        public static string TryGetValue<T>(this IDictionary<T, string> dictionary, T key)
        {
            return solvodexCore.Nz(TryGetValueOrNothing(dictionary, key), "");
        }

        public static TValue? TryGetValueOrNothing<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            dictionary.TryGetValue(key, out TValue? value);
            return value;
        }

        /// <summary>
        /// Looks in AdditionalParameters first, and a non-empty value there wins. Otherwise it
        /// reads the public field or property named key by reflection, as ListType selects. An
        /// unknown member name gives an empty string, and any other ListType throws.
        /// </summary>
        public static string TryGetValue(this IymwDictionary value, string key)
        {
            if (value.AdditionalParameters != null)
            {
                string text = value.AdditionalParameters.TryGetValue(key);
                if (string.Compare(text, "", true) != 0)
                {
                    return text;
                }
            }
            return value.ListType switch
            {
                solvodexDictionary.EnumListTypes.Fields => value.GetType().GetField(key) is FieldInfo field ? solvodexCore.Nz(RuntimeHelpers.GetObjectValue(field.GetValue(value)), "") : "",
                solvodexDictionary.EnumListTypes.Properties => value.GetType().GetProperty(key) is PropertyInfo property ? solvodexCore.Nz(RuntimeHelpers.GetObjectValue(property.GetValue(value, null)), "") : "",
                _ => throw new Exception("Unsupported Type")
            };
        }

        /// <summary>
        /// Converts the object to a dictionary, copies it with the optional dropping of empty, zero
        /// and false values, and fills destination from that copy.
        /// </summary>
        public static object? ToClass(this IymwDictionary data, IymwDictionary destination, bool removeEmptyZeroFalseValues = true)
        {
            return ToDictionary(data).ToCopy(removeEmptyZeroFalseValues).ToClass(destination);
        }

        /// <summary>
        /// Requires every public field and property to carry DefaultValue or JsonIgnore, and throws
        /// on the first one that has neither. It then serializes the object to JSON, flattens the
        /// result into a dictionary, and appends AdditionalParameters, so those entries come after
        /// the serialized members.
        /// </summary>
        public static solvodexDictionary ToDictionaryJSON(IymwDictionary_Core data)
        {
            try
            {
                modLogger.Logger.Log("Enter", "ToDictionaryJSON");
                
                System.Reflection.FieldInfo[] fields = data.GetType().GetFields();
                for (int i = 0; i < fields.Length; i = checked(i + 1))
                {
                    System.Reflection.FieldInfo field_ = fields[i];
                    if (!Attribute.IsDefined(field_, typeof(System.ComponentModel.DefaultValueAttribute)) && !Attribute.IsDefined(field_, typeof(Newtonsoft.Json.JsonIgnoreAttribute)))
                    {
                        throw new Exception("Invalid Field: " + solvodexCore.Nz(field_.Name, ""));
                    }
                }

                System.Reflection.PropertyInfo[] properties = data.GetType().GetProperties();
                for (int j = 0; j < properties.Length; j = checked(j + 1))
                {
                    System.Reflection.PropertyInfo property_ = properties[j];
                    if (!Attribute.IsDefined(property_, typeof(System.ComponentModel.DefaultValueAttribute)) && !Attribute.IsDefined(property_, typeof(Newtonsoft.Json.JsonIgnoreAttribute)))
                    {
                        throw new Exception("Invalid Property: " + solvodexCore.Nz(property_.Name, ""));
                    }
                }

                solvodexDictionary result = DeserializeAndFlatten(ToJSON(data), false, "");
                foreach (KeyValuePair<string, string> keyValuePair in data.AdditionalParameters)
                {
                    result.Add(keyValuePair.Key, keyValuePair.Value);
                }

                return result;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw modLogger.Logger.LogException_LogOnly(ex2, "ToDictionaryJSON");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ToDictionaryJSON");
            }
        }
    }
}
