using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.CrmInventoryOverview;

/// <summary>
/// Selection over a whole result set by ID, with per-record exclusions.
/// </summary>
public class FullResultSelection
{
    /// <summary>
    /// A list keeps the armed IDs in result order for ResolveIds; the set gives quick exclusion
    /// lookups.
    /// </summary>
    readonly List<long> _ids = new List<long>();
    readonly HashSet<long> _exclusions = new HashSet<long>();

    /// <summary>True while a selection over the result IDs is armed.</summary>
    public bool IsActive { get; private set; }

    /// <summary>Records that will be acted on: armed result minus exclusions.</summary>
    public int Count => IsActive ? _ids.Count - _exclusions.Count : 0;

    /// <summary>Enters the full-result selection over the given result IDs.</summary>
    public void Arm(IEnumerable<long> ids)
    {
        _ids.Clear();
        _exclusions.Clear();

        // Duplicates are removed so Count matches ResolveIds; null is treated as empty, and an
        // empty input leaves the selection inactive.
        _ids.AddRange((ids ?? System.Linq.Enumerable.Empty<long>()).Distinct());
        IsActive = _ids.Count > 0;
    }

    /// <summary>Returns to single/toggle selection.</summary>
    public void Clear()
    {
        IsActive = false;
        _ids.Clear();
        _exclusions.Clear();
    }

    /// <summary>Removes one armed record before the action runs.</summary>
    public void Exclude(long id)
    {
        // Unknown IDs are ignored so they cannot lower Count.
        if (IsActive && _ids.Contains(id))
        {
            _exclusions.Add(id);
        }
    }

    /// <summary>Re-includes one previously excluded record.</summary>
    public void Include(long id)
    {
        if (IsActive)
        {
            _exclusions.Remove(id);
        }
    }

    /// <summary>True when the record is armed but deselected.</summary>
    public bool IsExcluded(long id)
    {
        return IsActive && _exclusions.Contains(id);
    }

    /// <summary>The ID set to act on (armed result minus exclusions).</summary>
    public List<long> ResolveIds()
    {
        return IsActive
            ? _ids.Where(id => !_exclusions.Contains(id)).ToList()
            : new List<long>();
    }
}
