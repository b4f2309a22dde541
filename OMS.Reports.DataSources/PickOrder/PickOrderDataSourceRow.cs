/*
 * The header-level row of the pick order report, built on BaseReportRow. It carries order
 * identifiers, dates, customer and shipping text, carrier, notes and totals, plus nested
 * collections. Items holds PickOrderDataSourceItemRow lines, CheckListItems holds
 * PickOrderCheckListDataSourceItemRow lines, and AwaitingPOItems and AwaitingPORows hold the two
 * awaiting-PO row types. FormBuilderFields carries the column captions and Show switches that the
 * layout reads alongside this data.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Base;

namespace OMS.Reports.DataSources.PickOrder;

[HighlightedClass]
public class PickOrderDataSourceRow : BaseReportRow
{
    [HighlightedMember]
    public string Barcode { get; set; }

    [HighlightedMember]
    public string Number { get; set; }

    [HighlightedMember]
    public DateTime? Date { get; set; }

    [HighlightedMember]
    public DateTime? ShipDate { get; set; }

    [HighlightedMember]
    public string CustomerName { get; set; }

    [HighlightedMember]
    public string CustomerType { get; set; }

    [HighlightedMember]
    public string CustomerShipToNames { get; set; }

    [HighlightedMember]
    public string ShippingAddresses { get; set; }

    [HighlightedMember]
    public string BillingAddresses { get; set; }

    [HighlightedMember]
    public string PackingSlipNumbers { get; set; }

    /// <summary>
    /// Shipment barcodes come as a list of NameDescriptionDto entries rather than one joined
    /// string, so each barcode stays a separate element.
    /// </summary>
    [HighlightedMember]
    public IList<NameDescriptionDto> ShipOrderBarcodesList { get; set; }

    /// <summary>
    /// This count is stored independently of PackingSlipNumbers and nothing here derives it, so the
    /// code that builds the row has to keep the two in step.
    /// </summary>
    [HighlightedMember]
    public int PackingSlipNumbersCount { get; set; }

    [HighlightedMember]
    public string SaleOrderNumbers { get; set; }

    [HighlightedMember]
    public string SaleRepsNames { get; set; }

    /// <summary>
    /// These are plain bools that default to false. They are not computed from the customer or
    /// shipping strings.
    /// </summary>
    [HighlightedMember]
    public bool IsMultipleCustomers { get; set; }

    [HighlightedMember]
    public bool IsMultipleShip { get; set; }

    [HighlightedMember]
    public string Picker { get; set; }

    [HighlightedMember]
    public string Carrier { get; set; }

    [HighlightedMember]
    public string ShippingInstructions { get; set; }

    [HighlightedMember]
    public string Memo { get; set; }

    [HighlightedMember]
    public string TruckTypes { get; set; }

    /// <summary>
    /// Arrays and lists in this class default to null, not to empty. A builder that never sets one
    /// hands the report a null collection.
    /// </summary>
    [HighlightedMember]
    public OrderNoteReportRow[] OrderNotes { get; set; }

    [HighlightedMember]
    public PickOrderDataSourceItemRow[] Items { get; set; }

    [HighlightedMember]
    public string Zone { get; set; }

    [HighlightedMember]
    public string CustomerPoNumber { get; set; }

    [HighlightedMember]
    public decimal? LtlNumOfPallets { get; set; }

    [HighlightedMember]
    public string ScacCode { get; set; }

    [HighlightedMember]
    public bool Merged { get; set; }

    [HighlightedMember]
    public string SubStatus { get; set; }

    [HighlightedMember]
    public PickOrderFormBuilderDataSourceRow FormBuilderFields  { get; set; }

    [HighlightedMember]
    public IList<NameDto> CustomColumns { get; set; }

    [HighlightedMember]
    public bool ShowRouteInfo { get; set; }

    [HighlightedMember]
    public string RouteNumber { get; set; }

    [HighlightedMember]
    public decimal? StopNumber { get; set; }

    /// <summary>
    /// All totals are nullable, so an unset total (null) stays distinct from a real zero.
    /// </summary>
    [HighlightedMember]
    public decimal? TotalQty { get; set; }

    [HighlightedMember]
    public decimal? TotalPickedQty { get; set; }

    [HighlightedMember]
    public IList<PickOrderCheckListDataSourceItemRow> CheckListItems { get; set; }

    [HighlightedMember]
    public string CreatedBy { get; set; }

    [HighlightedMember]
    public string PrintedByName { get; set; }

    [HighlightedMember]
    public DateTime? PrintedDate { get; set; }

    [HighlightedMember]
    public decimal? TotalQtyToPick { get; set; }

    [HighlightedMember]
    public decimal? TotalWeight { get; set; }

    [HighlightedMember]
    public string WeightUnitOfMeasureAbbreviation { get; set; }

    [HighlightedMember]
    public decimal? TotalCases { get; set; }

    [HighlightedMember]
    public decimal? TotalPallets { get; set; }

    /// <summary>
    /// ShowShoSummary is a separate switch from the three ShoSummary figures, and setting the
    /// figures does not turn it on.
    /// </summary>
    [HighlightedMember]
    public bool ShowShoSummary { get; set; }

    [HighlightedMember]
    public decimal? ShoSummaryTotalQty { get; set; }

    [HighlightedMember]
    public decimal? ShoSummaryQtyPicked { get; set; }

    [HighlightedMember]
    public decimal? ShoSummaryQtyToPick { get; set; }

    [HighlightedMember]
    public bool IsSplitted { get; set; }

    [HighlightedMember]
    public bool ShowAwaitingPODetails { get; set; }

    /// <summary>
    /// Awaiting-PO data comes in two shapes: typed lines with item code, quantity and vendor here,
    /// and rows of five text cells in AwaitingPORows.
    /// </summary>
    [HighlightedMember]
    public PickOrderAwaitingPODataSourceItemRow[] AwaitingPOItems { get; set; }

    [HighlightedMember]
    public PickOrderAwaitingPORowDataSourceRow[] AwaitingPORows { get; set; }
}
