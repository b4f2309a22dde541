using System.ComponentModel;

namespace OMS.Models.Shared.Enums;

/// <summary>
/// The order a report is sorted in.
/// </summary>
public enum SortType
{
    [Description("Ascending")]
    Ascending = 0,
    [Description("Descending")]
    Descending = 1,
}
