/*
 * Carries the header data of a web vendor quote report: quote date, requested and confirmed
 * delivery values, truck types, addresses, barcode, totals, item name display mode, two item
 * lists, order notes and the quote number. It derives from BaseReportRow, and every member is
 * highlighted for the DevExpress report designer.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Models.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Reports.DataSources.VendorQuoteReport.Web;

[HighlightedClass]
public class VendorQuoteWebDataSourceRow : BaseReportRow
{
    [HighlightedMember]
    public DateTime QuoteDate { get; set; }

    /// <summary>
    /// Requested delivery is stored three ways: as a single date-time, as a from/to range, and as a
    /// TimeFrameType with a message. The class holds all of them side by side and does not choose
    /// between them.
    /// </summary>
    [HighlightedMember]
    public DateTime? RequestedDeliveryDateTime { get; set; }

    [HighlightedMember]
    public DateTime? RequestedDeliveryDateTimeFrom { get; set; }

    [HighlightedMember]
    public DateTime? RequestedDeliveryDateTimeTo { get; set; }

    [HighlightedMember]
    public string RequestedDeliveryDateMessage { get; set; }

    [HighlightedMember]
    public TimeFrameType RequestedDeliveryDateTimeFrameType { get; set; }

    /// <summary>
    /// The confirmed delivery members mirror the requested set, member for member.
    /// </summary>
    [HighlightedMember]
    public DateTime? ConfirmedDeliveryDateTime { get; set; }

    [HighlightedMember]
    public DateTime? ConfirmedDeliveryDateTimeFrom { get; set; }

    [HighlightedMember]
    public DateTime? ConfirmedDeliveryDateTimeTo { get; set; }

    [HighlightedMember]
    public string ConfirmedDeliveryDateMessage { get; set; }

    [HighlightedMember]
    public TimeFrameType ConfirmedDeliveryDateTimeFrameType { get; set; }

    [HighlightedMember]
    public int Status { get; set; }

    [HighlightedMember]
    public string RequestedTruckTypeName { get; set; }

    [HighlightedMember]
    public string ConfirmedTruckTypeName { get; set; }

    [HighlightedMember]
    public string VendorAddress { get; set; }

    [HighlightedMember]
    public string ShippingAddress { get; set; }

    [HighlightedMember]
    public string Barcode { get; set; }

    /// <summary>
    /// QuotedItemsTotal and OtherItemsTotal are stored values, not computed from QuoteItems and
    /// OtherItems, and nothing here keeps them in step with those lists.
    /// </summary>
    [HighlightedMember]
    public decimal QuotedItemsTotal { get; set; }

    [HighlightedMember]
    public decimal OtherItemsTotal { get; set; }

    [HighlightedMember]
    public ItemNameDisplayMode ItemNameDisplayMode { get; set; }

    [HighlightedMember]
    public IList<VendorQuoteWebDataSourceItemRow> QuoteItems { get; set; }

    [HighlightedMember]
    public IList<VendorQuoteWebDataSourceItemRow> OtherItems { get; set; }

    [HighlightedMember]
    public OrderNoteReportRow[] OrderNotes { get; set; }

    [HighlightedMember]
    public string VqNumber { get; set; }
}
