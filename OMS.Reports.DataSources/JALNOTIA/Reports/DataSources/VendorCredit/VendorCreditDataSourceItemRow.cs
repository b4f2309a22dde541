/*
 * Holds one item line of a vendor credit report: quantities, cartons, pallets, cost, amount,
 * location, customer, note and an image stream, plus flags for headers and groups. It implements
 * IItemImage, and the DevExpress attributes on the class and each member make them highlighted in
 * the report designer's object data source wizard.
 */
using DevExpress.DataAccess.ObjectBinding;
using System.Collections.Generic;
using System.IO;

namespace OMS.Reports.DataSources.VendorCredit;

[HighlightedClass]
public class VendorCreditDataSourceItemRow : IItemImage
{
    [HighlightedMember]
    public long? Id { get; set; }

    /// <summary>
    /// Only a reference to the stream is held; no code here opens, reads or disposes it.
    /// </summary>
    [HighlightedMember]
    public Stream ImageStream { get; set; }

    [HighlightedMember]
    public long? ItemImageFileId { get; set; }

    [HighlightedMember]
    public string ItemName { get; set; }

    [HighlightedMember]
    public string ItemDescription { get; set; }

    [HighlightedMember]
    public decimal? Qty { get; set; }

    [HighlightedMember]
    public decimal? QtyCarton { get; set; }

    [HighlightedMember]
    public decimal? CasePerPallet { get; set; }

    [HighlightedMember]
    public decimal? NumberOfPallets { get; set; }

    [HighlightedMember]
    public decimal? NumberOfCartons { get; set; }

    [HighlightedMember]
    public string UnitOfMeasureName { get; set; }

    [HighlightedMember]
    public decimal? Cost { get; set; }

    [HighlightedMember]
    public string Location { get; set; }

    [HighlightedMember]
    public decimal? Amount { get; set; }

    [HighlightedMember]
    public string Customer { get; set; }

    /// <summary>
    /// IsGroupHeader and IsGroupChild are separate flags, so nothing here stops both from being
    /// true, or both false. ShowGroupsItemMode is a nullable int with no range enforced.
    /// </summary>
    [HighlightedMember]
    public bool IsGroupHeader { get; set; }

    [HighlightedMember]
    public bool IsGroupChild { get; set; }

    [HighlightedMember]
    public int? ShowGroupsItemMode { get; set; }

    [HighlightedMember]
    public string OrderNote { get; set; }

    [HighlightedMember]
    public bool IsHeader { get; set; }

    [HighlightedMember]
    public int? RowNumber { get; set; }

    /// <summary>
    /// Both RowRangeNumber and RowNumber are nullable and stay null unless set.
    /// </summary>
    [HighlightedMember]
    public int? RowRangeNumber { get; set; }

    [HighlightedMember]
    public IList<string> CustomColumnValues{ get; set;}
}
