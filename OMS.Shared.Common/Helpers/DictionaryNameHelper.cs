/*
 * Compares and cleans up names case-insensitively under ordinal rules. Normalize trims surrounding
 * whitespace and underlies AreEqual, KeepMatching and NormalizeMany, while ToLookupKey also turns
 * each interior whitespace character into a plain space. Both projections feed Distinct, which
 * drops empty results and repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Interfaces;

namespace OMS.Shared.Common.Helpers
{
    public class DictionaryNameHelper : IDictionaryNameHelper
    {
        /// <summary>
        /// Built by testing all 65536 UTF-16 code units with char.IsWhiteSpace, once for each
        /// instance.
        /// </summary>
        private readonly char[] _whitespaceChars = Enumerable.Range(0, char.MaxValue + 1).Select(x => (char)x).Where(char.IsWhiteSpace).ToArray();

        public DictionaryNameHelper()
        {
            NonSpaceWhitespaceChars = _whitespaceChars.Where(x => x != ' ').ToArray();
        }

        public IReadOnlyList<char> NonSpaceWhitespaceChars { get; }

        public StringComparer Comparer => StringComparer.OrdinalIgnoreCase;

        public string Normalize(string name)
        {
            return (name ?? string.Empty).Trim();
        }

        public bool AreEqual(string left, string right)
        {
            return Comparer.Equals(Normalize(left), Normalize(right));
        }

        /// <summary>
        /// Runs are not collapsed, so two tabs between words become two spaces; a null name yields
        /// an empty key.
        /// </summary>
        public string ToLookupKey(string name)
        {
            if (name == null) return string.Empty;
            var chars = new System.Text.StringBuilder(name.Length);
            foreach (var ch in name) chars.Append(char.IsWhiteSpace(ch) ? ' ' : ch);
            return chars.ToString().Trim(' ');
        }

        /// <summary>
        /// Row order is kept; rows whose selected name is null or blank never match, because
        /// Distinct leaves empty keys out of the wanted set.
        /// </summary>
        public IList<T> KeepMatching<T>(IEnumerable<T> rows, IEnumerable<string> names, Func<T, string> nameSelector)
        {
            var wanted = new HashSet<string>(NormalizeMany(names), Comparer);
            return rows.Where(x => wanted.Contains(Normalize(nameSelector(x)))).ToList();
        }

        public IList<string> NormalizeMany(IEnumerable<string> names)
        {
            return Distinct(names, Normalize);
        }

        public IList<string> ToLookupKeys(IEnumerable<string> names)
        {
            return Distinct(names, ToLookupKey);
        }

        private IList<string> Distinct(IEnumerable<string> names, Func<string, string> project)
        {
            var result = new List<string>();
            if (names == null) return result;

            var seen = new HashSet<string>(Comparer);
            foreach (var name in names)
            {
                var key = project(name);
                // The first spelling seen is kept, so Apple followed by apple yields only Apple.
                if (key.Length > 0 && seen.Add(key)) result.Add(key);
            }
            return result;
        }
    }
}
