/*
 * One line of an inventory count report, combining item identity, where to count, the quantities
 * involved, and audit details such as counters, count and finalize times, and the linked
 * adjustment. Non-nullable enums from the shared inventory count enums record how the row was
 * generated, by which program and its status; each takes its enum's zero value when unset. Every
 * quantity is nullable, so a blank figure stays distinct from zero.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Enums.InventoryCount;

namespace OMS.Reports.DataSources.InventoryCountReport;

/// <summary>
/// Implements IItemImage through ItemImageFileId and ImageStream, which stay null until set.
/// </summary>
[HighlightedClass]
public class InventoryCountDataSourceItemRow : IItemImage
{
    [HighlightedMember]
    public long? Id { get; set; }

    [HighlightedMember]
    public string? Upc { get; set; }
    
    [HighlightedMember]
    public string? ItemName { get; set; }

    [HighlightedMember]
    public Stream? ImageStream { get; set; }

    [HighlightedMember]
    public long? ItemImageFileId { get; set; }

    [HighlightedMember]
    public string? ItemDescription { get; set; }

    [HighlightedMember]
    public string? Location { get; set; }

    [HighlightedMember]
    public string? LocationInstruction { get; set; }

    [HighlightedMember]
    public InventoryCountGeneratedRowType GeneratedRowType { get; set; }

    [HighlightedMember]
    public string? SearchScopeSummary { get; set; }

    /// <summary>
    /// ExpectedQty, ExpectedWhenCreated, CurrentExpected and FinalExpectedUsed are separate values,
    /// as are FinalDifference and DifferenceQty. Nothing here derives one from another, so each
    /// must be filled on its own.
    /// </summary>
    [HighlightedMember]
    public decimal? ExpectedQty { get; set; }

    [HighlightedMember]
    public decimal? ScannedQty { get; set; }

    [HighlightedMember]
    public decimal? CountedQty { get; set; }

    [HighlightedMember]
    public decimal? DamagedQty { get; set; }

    [HighlightedMember]
    public decimal? ExpectedWhenCreated { get; set; }

    [HighlightedMember]
    public decimal? CurrentExpected { get; set; }
    
    [HighlightedMember]
    public decimal? FinalExpectedUsed { get; set; }

    [HighlightedMember]
    public decimal? FinalDifference { get; set; }

    [HighlightedMember]
    public DateTime? CountedAt { get; set; }
    
    [HighlightedMember]
    public DateTime? FinalizedAt { get; set; }

    [HighlightedMember]
    public InventoryCountProgramType GeneratedByProgram { get; set; }

    /// <summary>
    /// MoveFromLocations, Counters, Brands, Categories and Channels are single strings, not lists,
    /// so several values must arrive already joined into one text.
    /// </summary>
    [HighlightedMember]
    public string? MoveFromLocations { get; set; }

    [HighlightedMember]
    public decimal? DifferenceQty { get; set; }

    [HighlightedMember]
    public string? Counters { get; set; }

    [HighlightedMember]
    public string? Brands { get; set; }

    [HighlightedMember]
    public string? Categories { get; set; }

    [HighlightedMember]
    public DateTime? LastCountDate { get; set; }

    [HighlightedMember]
    public string? Channels { get; set; }

    [HighlightedMember]
    public InventoryCountItemStatus Status { get; set; }

    [HighlightedMember]
    public string? InventoryAdjustment { get; set; }

    [HighlightedMember]
    public int? RowNumber { get; set; }
}
