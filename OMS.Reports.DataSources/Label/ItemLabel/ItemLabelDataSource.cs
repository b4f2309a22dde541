/*
 * Carries the data for printing an item label: the item's identity, amount, names and grouping,
 * flags named for hiding the price and showing the date, a copy count, and an optional note.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;

namespace OMS.Reports.DataSources.Label.ItemLabel;

[HighlightedClass]
public class ItemLabelDataSource
{
    [HighlightedMember]
    public long? Id { get; set; }
    /// <summary>
    /// Non-nullable, so an unset label carries an amount of zero rather than no value.
    /// </summary>
    [HighlightedMember]
    public decimal Amount { get; set; }
    [HighlightedMember]
    public string? Name { get; set; }
    [HighlightedMember]
    public string? Description { get; set; }
    [HighlightedMember]
    public string? Barcode { get; set; }
    /// <summary>
    /// A plain int with no range check here, so zero or negative counts are stored as given.
    /// </summary>
    [HighlightedMember]
    public int CopiesCount { get; set; }
    [HighlightedMember]
    public bool HidePrice { get; set; }
    /// <summary>
    /// Date is nullable and kept separately from this flag, so ShowDate can be true while Date is
    /// null.
    /// </summary>
    [HighlightedMember]
    public bool ShowDate { get; set; }
    [HighlightedMember]
    public string? Brand { get; set; }
    [HighlightedMember]
    public DateTime? Date { get; set; }
    [HighlightedMember]
    public string? CompanyName { get; set; }
    [HighlightedMember]
    public string? ManufacturerPartNumber { get; set; }
    [HighlightedMember]
    public string? ItemClass { get; set; }
    [HighlightedMember]
    public string? Category { get; set; }
    [HighlightedMember]
    public string? Department { get; set; }
    [HighlightedMember]
    public bool IsStockItem { get; set; }
    [HighlightedMember]
    public string? Note { get; set; }

    /// <summary>
    /// Whether the labelled item is damaged stock.
    /// </summary>
    [HighlightedMember]
    public bool Damaged { get; set; }
}
