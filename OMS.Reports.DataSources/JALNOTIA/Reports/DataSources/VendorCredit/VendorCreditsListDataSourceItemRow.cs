/*
 * Puts one vendor credit's values and one item's values into a single row of a credits list
 * report. The credit values are number, vendor, reference, status, return date and total. The item
 * values are brand, category, label, name, description, quantity, location, cost and amount.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;

namespace OMS.Reports.DataSources.VendorCredit;

[HighlightedClass]
public class VendorCreditsListDataSourceItemRow
{
    [HighlightedMember]
    public long? Id { get; set;}

    [HighlightedMember]
    public string CreditNumber { get; set;}

    [HighlightedMember]
    public string VendorName { get; set;}

    [HighlightedMember]
    public string ReferenceNumber { get; set;}

    [HighlightedMember]
    public string Status { get; set;}

    /// <summary>
    /// Every member is nullable or a reference, so any column in the list may be empty.
    /// </summary>
    [HighlightedMember]
    public DateTime? ReturnDate { get; set;}

    [HighlightedMember]
    public decimal? Total { get; set;}

    [HighlightedMember]
    public string Brand { get; set; }

    [HighlightedMember]
    public string Category { get; set; }

    [HighlightedMember]
    public string Label { get; set; }

    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ItemDescription { get; set; }

    [HighlightedMember]
    public decimal? ItemQty { get; set; }

    [HighlightedMember]
    public string ItemLocation { get; set; }

    [HighlightedMember]
    public decimal? ItemCost { get; set; }

    [HighlightedMember]
    public decimal? ItemAmount { get; set; }
}
