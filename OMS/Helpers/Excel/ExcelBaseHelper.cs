/*
 * Turns the rows of a spreadsheet or CSV stream into typed objects and collects a message for each
 * problem found. ParseFile and ParseСsvFile each open an ExcelDataReader reader over the stream
 * and hand it to ParseRows. ParseRows walks the rows once: it maps the header row's columns to
 * fields, then fills one new T per data row. TryConvert turns each cell into its property's type,
 * and GetTypeName names that type in the error text. The valid rows come back as the result, and
 * all messages come back through the out list.
 */
namespace OMS.Shared.Common.Helpers.Excel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using ExcelDataReader;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Helpers.Interfaces;
    using OMS.Shared.Common.Interfaces;
    using OMS.Shared.Common.Models.ExcelModels;

    /// <summary>
    /// Reads a workbook or a CSV file into one object per row. The first non-empty row is the
    /// header; each column whose header matches a field fills that field's property. A column with
    /// no property of that name goes into CustomColumns when the row type keeps them. A row whose
    /// required cell is empty, or whose cell cannot be read as its property's type, is left out
    /// and reported in errors.
    /// </summary>
    public abstract class ExcelBaseHelper : IExcelBaseHelper
    {
        /// <summary>
        /// The reader is disposed before the method returns. ParseRows never moves to another
        /// result set, so only the first sheet is read.
        /// </summary>
        public IList<T> ParseFile<T>(Stream stream, IList<ExcelPropertyType> fields, ExcelUploadObjectType importType,
            out IList<string> errors) where T : class, new()
        {
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                return ParseRows<T>(reader, fields, out errors);
            }
        }

        /// <summary>
        /// Same row handling as ParseFile, with the stream read as delimited text.
        /// </summary>
        public IList<T> ParseСsvFile<T>(Stream stream, IList<ExcelPropertyType> fields, ExcelUploadObjectType importType,
            out IList<string> errors) where T : class, new()
        {
            using (var reader = ExcelReaderFactory.CreateCsvReader(stream))
            {
                return ParseRows<T>(reader, fields, out errors);
            }
        }

        /// <summary>
        /// errors is assigned before any early return, so callers always get a list. The result
        /// holds only rows that converted without error.
        /// </summary>
        protected static IList<T> ParseRows<T>(IExcelDataReader reader, IList<ExcelPropertyType> fields, out IList<string> errors)
            where T : class, new()
        {
            var rowErrors = new List<string>();
            errors = rowErrors;
            var result = new List<T>();
            Dictionary<int, ExcelPropertyType> columns = null;
            Dictionary<int, string> headers = null;
            // Counts every row the reader returns, blank ones included, so messages cite the
            // sheet's own row numbers: with a header on row 1, a blank row 2 and a bad row 3, the
            // message says "Row 3".
            var rowNumber = 0;

            while (reader.Read())
            {
                rowNumber++;
                var cells = Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).ToArray();
                // Rows with every cell empty are skipped both before and after the header.
                if (cells.All(IsEmpty))
                {
                    continue;
                }

                // columns stays null until the first non-empty row, which is taken as the header
                // and never becomes an item.
                if (columns == null)
                {
                    headers = new Dictionary<int, string>();
                    columns = new Dictionary<int, ExcelPropertyType>();
                    for (var i = 0; i < cells.Length; i++)
                    {
                        var header = Convert.ToString(cells[i], CultureInfo.InvariantCulture)?.Trim();
                        if (string.IsNullOrEmpty(header))
                        {
                            continue;
                        }

                        headers[i] = header;
                        // The first field whose MatchesHeader accepts the header text wins, so two
                        // columns can map to the same field.
                        var field = fields?.FirstOrDefault(x => x.MatchesHeader(header));
                        if (field != null)
                        {
                            columns[i] = field;
                        }
                    }

                    // IsWarning is not checked here. Any required field with no matching column
                    // stops the parse with one error and no rows; for example, a file lacking
                    // required B gives "The file has no column 'B'." With no fields given, nothing
                    // is missing.
                    var missing = fields?.Where(x => x.IsRequired && !columns.Values.Contains(x)).Select(x => x.HeaderName).ToList()
                                  ?? new List<string>();
                    if (missing.Any())
                    {
                        rowErrors.Add($"The file has no column {string.Join(", ", missing.Select(x => $"'{x}'"))}.");
                        return result;
                    }

                    continue;
                }

                var item = new T();
                var rowIsValid = true;
                // Only columns whose header cell had text are read, so data under a blank header
                // is dropped.
                foreach (var header in headers)
                {
                    var cell = header.Key < cells.Length ? cells[header.Key] : null;
                    if (!columns.TryGetValue(header.Key, out var field))
                    {
                        // Unmatched columns are kept as trimmed text, and only when the cell is
                        // not empty.
                        if (item is ICustomColumnsInfoModel unknownColumns && !IsEmpty(cell))
                        {
                            unknownColumns.CustomColumns ??= new Dictionary<string, string>();
                            unknownColumns.CustomColumns[header.Value] = Convert.ToString(cell, CultureInfo.InvariantCulture)?.Trim();
                        }

                        continue;
                    }

                    if (IsEmpty(cell))
                    {
                        // A required field marked as a warning does not fail the row; it falls
                        // through to the default-value step.
                        if (field.IsRequired && !field.IsWarning)
                        {
                            rowErrors.Add($"Row {rowNumber}: '{field.HeaderName}' is required.");
                            rowIsValid = false;
                            continue;
                        }

                        // With no default, or with SkipIfNull set, the property keeps whatever
                        // value new T() gave it.
                        if (field.DefaultValue == null || field.SkipIfNull)
                        {
                            continue;
                        }

                        // The default value then goes through the same property lookup and
                        // conversion as a real cell.
                        cell = field.DefaultValue;
                    }

                    // The lookup is case-sensitive and limited to public instance properties.
                    var property = typeof(T).GetProperty(field.PropertyName, BindingFlags.Public | BindingFlags.Instance);
                    if (property == null || !property.CanWrite)
                    {
                        // Custom fields and dictionaries carry no property of their own: they are
                        // kept by their header.
                        if (item is ICustomColumnsInfoModel customColumns)
                        {
                            customColumns.CustomColumns ??= new Dictionary<string, string>();
                            customColumns.CustomColumns[field.HeaderName] = Convert.ToString(cell, CultureInfo.InvariantCulture)?.Trim();
                        }

                        continue;
                    }

                    // The loop continues after a failure, so a single row can report several bad
                    // cells.
                    if (!TryConvert(cell, property.PropertyType, out var value))
                    {
                        rowErrors.Add($"Row {rowNumber}: '{Convert.ToString(cell, CultureInfo.InvariantCulture)}' in '{field.HeaderName}' is not a valid {GetTypeName(property.PropertyType)}.");
                        rowIsValid = false;
                        continue;
                    }

                    property.SetValue(item, value);
                }

                // A row with any error is dropped whole, even though some of its properties were
                // already set.
                if (rowIsValid)
                {
                    result.Add(item);
                }
            }

            // Reached when no row had any content, so no header was ever found.
            if (columns == null)
            {
                rowErrors.Add("The file is empty.");
            }

            return result;
        }

        private static bool IsEmpty(object cell)
        {
            // Whitespace-only text counts as empty.
            return cell == null || cell is DBNull || (cell is string text && string.IsNullOrWhiteSpace(text));
        }

        private static string GetTypeName(Type type)
        {
            // Nullable types are unwrapped so that int? is reported as "number".
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(decimal) || target == typeof(double) || target == typeof(float) || target == typeof(int) || target == typeof(long))
            {
                return "number";
            }

            if (target == typeof(DateTime))
            {
                return "date";
            }

            if (target == typeof(bool))
            {
                return "yes/no value";
            }

            return target.Name;
        }

        /// <summary>
        /// Turns a cell into the property's type: numbers and dates as the workbook stores them or
        /// as text, yes/no/true/false/1/0 for flags, and an enum member by name, description or
        /// number.
        /// </summary>
        protected static bool TryConvert(object cell, Type type, out object value)
        {
            value = null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            var text = Convert.ToString(cell, CultureInfo.InvariantCulture)?.Trim();

            try
            {
                // String targets come first, so a numeric cell becomes invariant text: 12.5 gives
                // "12.5".
                if (target == typeof(string))
                {
                    value = text;
                    return true;
                }

                // A cell that already has the target type, such as a double cell for a double
                // property, is used as it is.
                if (target.IsInstanceOfType(cell))
                {
                    value = cell;
                    return true;
                }

                if (target == typeof(bool))
                {
                    // The text is matched case-insensitively; a numeric cell 1.0 becomes the text
                    // "1" and so reads as true.
                    switch (text?.ToLowerInvariant())
                    {
                        case "1":
                        case "true":
                        case "yes":
                        case "y":
                            value = true;
                            return true;
                        case "0":
                        case "false":
                        case "no":
                        case "n":
                            value = false;
                            return true;
                        default:
                            return false;
                    }
                }

                if (target == typeof(DateTime))
                {
                    // Workbook dates often arrive as a double day serial, which FromOADate turns
                    // into a DateTime.
                    if (cell is double oaDate)
                    {
                        value = DateTime.FromOADate(oaDate);
                        return true;
                    }

                    // The current culture is tried first, so text with ambiguous day and month
                    // order follows the user's settings.
                    if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out var date)
                        || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    {
                        value = date;
                        return true;
                    }

                    return false;
                }

                if (target.IsEnum)
                {
                    // Member names and Description texts are both matched case-insensitively; the
                    // first member that matches, in GetNames order, wins.
                    foreach (var name in Enum.GetNames(target))
                    {
                        var member = target.GetField(name);
                        var description = member?.GetCustomAttribute<DescriptionAttribute>()?.Description;
                        if (string.Equals(name, text, StringComparison.OrdinalIgnoreCase)
                            || string.Equals(description, text, StringComparison.OrdinalIgnoreCase))
                        {
                            value = Enum.Parse(target, name);
                            return true;
                        }
                    }

                    // The number must name a defined member. If it does not fit the enum's
                    // underlying type, ChangeType throws OverflowException, which the catch below
                    // turns into false.
                    if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) && Enum.IsDefined(target, Convert.ChangeType(number, Enum.GetUnderlyingType(target))))
                    {
                        value = Enum.ToObject(target, number);
                        return true;
                    }

                    return false;
                }

                if (target == typeof(Guid))
                {
                    if (Guid.TryParse(text, out var guid))
                    {
                        value = guid;
                        return true;
                    }

                    return false;
                }

                // Non-text cells, such as workbook numbers, are converted directly: a double 3.7
                // into an int property gives 4, and a type with no conversion throws
                // InvalidCastException, which is caught.
                if (cell is IConvertible && !(cell is string))
                {
                    value = Convert.ChangeType(cell, target, CultureInfo.InvariantCulture);
                    return true;
                }

                // Text numbers may carry currency signs, thousands separators or a percent sign.
                var cleaned = text?.Replace("$", string.Empty).Replace("%", string.Empty).Trim();
                // "$1,234.50" is cleaned to "1,234.50" and parsed as 1234.50. A percent sign is
                // only removed, so "15%" gives 15.
                if (decimal.TryParse(cleaned, NumberStyles.Any, CultureInfo.CurrentCulture, out var amount)
                    || decimal.TryParse(cleaned, NumberStyles.Any, CultureInfo.InvariantCulture, out amount))
                {
                    value = Convert.ChangeType(amount, target, CultureInfo.InvariantCulture);
                    return true;
                }

                return false;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                // Only format, cast and overflow failures count as a bad cell; any other exception
                // propagates to the caller.
                return false;
            }
        }
    }
}
