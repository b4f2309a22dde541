using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.ArchiveItem.CreateNewArchiveItem.Params;

/// <summary>
/// Outcome of a bulk archive item create. Success starts as true, and SavedArchiveItemIds starts as
/// an empty list, so it is not null unless replaced.
/// </summary>
public class BulkCreateArchiveItemsResult
{
    public bool Success { get; set; } = true;

    public string FailureReason { get; set; }

    public List<Guid> SavedArchiveItemIds { get; set; } = new();
}
