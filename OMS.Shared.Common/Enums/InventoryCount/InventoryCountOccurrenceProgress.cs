using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.InventoryCount;

/// <summary>
/// How far along one scheduled occurrence day has got.
/// </summary>
public enum InventoryCountOccurrenceProgress
{
    /// <summary>
    /// NotPrepared is zero, so an occurrence with no stored progress reads as having no count yet.
    /// </summary>
    [Name("Not prepared")]
    [Description("No count exists for this day yet.")]
    NotPrepared = 0,

    [Name("Prepared")]
    [Description("A count has been created for this day and is waiting to be walked.")]
    Prepared = 1,

    [Name("Completed")]
    [Description("This day's count has been finished.")]
    Completed = 2,
}
