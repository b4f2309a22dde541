/*
 * A List<string> subclass and matching extension methods that append strings taken from one column
 * of a DataTable or DataView, or copied from another list. Each solvodexList constructor delegates
 * to the matching Add extension, and the DataTable overload wraps the table in a new DataView and
 * defers to the DataView overload. RemoveEmpty is a plain static helper that strips entries in
 * place.
 */
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace xCore
{
    public class solvodexList : List<string>
    {
        public solvodexList()
        {
        }

        public solvodexList(DataTable source, string columnName)
        {
            solvodexListExtensions.Add(this, source, columnName);
        }

        public solvodexList(DataView source, string columnName)
        {
            solvodexListExtensions.Add(this, source, columnName);
        }

        public solvodexList(List<string> source) 
        {
            solvodexListExtensions.Add(this, source);
        }
    }

    [global::Microsoft.VisualBasic.CompilerServices.StandardModule]
    public static class solvodexListExtensions
    {
        public static List<string> Add(this List<string> value, DataTable source, string columnName)
        {
            var x = new DataView(source);
            return Add(value, x, columnName);
        }

        /// <summary>
        /// Appends one value per row, in view order, after passing it through solvodexCore.Nz with
        /// "" as the second argument. An unknown column name throws from the row indexer.
        /// </summary>
        public static List<string> Add(this List<string> value, DataView source, string columnName)
        {
            foreach (DataRowView row in source)
                value.Add(solvodexCore.Nz(RuntimeHelpers.GetObjectValue(row[columnName]), ""));
            return value;
        }

        public static List<string> Add(this List<string> value, List<string> source)
        {
            foreach (string column in source)
                value.Add(column);
            return value;
        }

        /// <summary>
        /// Removes null and "" entries, but not whitespace-only ones, and returns the same list
        /// instance.
        /// </summary>
        public static List<string> RemoveEmpty(List<string> value)
        {
            value.RemoveAll(string.IsNullOrEmpty);
            return value;
        }

    }
}
