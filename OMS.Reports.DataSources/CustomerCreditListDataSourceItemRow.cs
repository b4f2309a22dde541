/*
 * Flat row for a customer credit list report that puts credit-level fields such as number,
 * customer, status and return date in the same row as item fields like quantities, unit, location,
 * price and amount. Brands and Categories are plain strings, so several values must be joined into
 * one string before they reach this row.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Enums.Credits;

namespace OMS.Reports.DataSources;

[HighlightedClass]
public class CustomerCreditListDataSourceItemRow
{
    [HighlightedMember]
    public long? Id { get; set; } 
    [HighlightedMember]
    public string CreditNumber { get; set; }
    [HighlightedMember]
    public string CustomerName { get; set; } 
    [HighlightedMember]
    public CustomerCreditStatus Status { get; set; }
    [HighlightedMember]
    public DateTime? ReturnDate { get; set; } 
    [HighlightedMember]
    public string ItemName { get; set; } 
    [HighlightedMember]
    public string ItemDescription { get; set; } 
    [HighlightedMember]
    public decimal? OriginalQty { get; set; } 
    [HighlightedMember]
    public decimal? ItemReturnQty { get; set; } 
    [HighlightedMember]
    public string ItemUnitOfMeasureAbbreviation { get; set; } 
    [HighlightedMember]
    public string ItemLocation { get; set; } 
    [HighlightedMember]
    public decimal? ItemPrice { get; set; } 
    [HighlightedMember]
    public decimal? ItemAmount { get; set; } 
    /// <summary>
    /// Total is a separate stored value next to ItemAmount and is not computed here.
    /// </summary>
    [HighlightedMember]
    public decimal? Total { get; set; } 
    [HighlightedMember]
    public string Brands { get; set; }
    [HighlightedMember]
    public string Categories { get; set; }
    [HighlightedMember]
    public string CustomerPO { get; set; }
    [HighlightedMember]
    public string RouteNumber { get; set; }
}
