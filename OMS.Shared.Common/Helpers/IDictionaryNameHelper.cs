/*
 * Contract for comparing and normalizing names. It exposes a StringComparer, Normalize and
 * lookup-key conversion for single names and for sequences, and KeepMatching. KeepMatching filters
 * rows against a set of names, using a caller-supplied selector to read each row's name.
 */
using System;
using System.Collections.Generic;

namespace OMS.Shared.Common.Helpers;

public interface IDictionaryNameHelper
{
    IReadOnlyList<char> NonSpaceWhitespaceChars { get; }

    StringComparer Comparer { get; }

    string Normalize(string name);

    bool AreEqual(string left, string right);

    string ToLookupKey(string name);

    IList<T> KeepMatching<T>(IEnumerable<T> rows, IEnumerable<string> names, Func<T, string> nameSelector);

    IList<string> NormalizeMany(IEnumerable<string> names);

    IList<string> ToLookupKeys(IEnumerable<string> names);
}
