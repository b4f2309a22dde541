/*
 * Prints a container load tracking document from an array of order rows laid out by a named layout
 * resource. The constructor binds each layout control to a field by name. Before printing, the
 * report reads the first order to show or drop the barcode, trim empty columns from the data table
 * and hide empty sections. Two subreports are fed per row in their own BeforePrint handlers: the
 * header gets the current row, and the items subreport gets that order's items plus display flags.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.ContainerLoadTrackingReport;

namespace OMS.Reports.ContainerLoadTracking;

public class ContainerLoadTrackingReport : XtraReport, IItemConfigurableReport
{
    private TopMarginBand topMarginBand1;
    private DetailBand detailBand1;
    private BottomMarginBand bottomMarginBand1;
    private DetailReportBand drOrderNotes;
    private PageFooterBand PageFooter;
    private DetailReportBand drItems;
    private SubBand SubBand1;
    private XRSubreport srHeader;
    private XRLine xrLine;
    private XRBarCode xrOrderBarCode;
    private XRLabel CLTNumber;
    private XRTable tInfo;
    private XRTable tData;
    private XRTableRow trInfoTitles;
    private XRTableRow trInfoValues;
    private XRTableCell tcShipToTitle;
    private XRTableCell tcShipToValue;
    private XRTableRow trDataTitles;
    private XRTableRow trDataValues;
    private XRTableCell tcBookingTitle;
    private XRTableCell tcContainerNumberTitle;
    private XRTableCell tcDepartureDateTitle;
    private XRTableCell tcEstArriveDateTitle;
    private XRTableCell tcSheduledDeliveredDateTitle;
    private XRTableCell tcCustomDictionaryTitle;
    private XRTableCell tcCustomFieldTitle;
    private XRTableCell tcBookingValue;
    private XRTableCell tcContainerNumberValue;
    private XRTableCell tcDepartureDateValue;
    private XRTableCell tcEstArriveDateValue;
    private XRTableCell tcSheduledDeliveredDateValue;
    private XRTableCell tcCustomDictionaryValue;
    private XRTableCell tcCustomFieldValue;
    private XRRichText rtCustomDictionary;
    private XRRichText rtCustomField;
    private DetailBand dOrderNotes;
    private ReportFooterBand rfOrderNotes;
    private XRRichText xrOrderNoteText;
    private XRLabel lblOrderNotesFooterMargin;
    private ObjectDataSource objectDataSource1;
    private XRPageInfo xrPageInfo;
    private DetailBand dItems;
    private XRSubreport ContainerLoadTrackingItemsSubReport;
    private SubBand sbTotal;
    private XRTable tTotals;
    private XRTableRow trTotalQty;
    private XRTableCell tcTotalQtyTitle;
    private XRTableCell tcTotalQtyValue;
    private XRTableRow trTotalCases;
    private XRTableCell tcTotalCasesTitle;
    private XRTableCell tcTotalCasesValue;
    private XRTableRow trTotalCbm;
    private XRTableCell tcTotalCbmTitle;
    private XRTableCell tcTotalCbmValue;

    /// <summary>
    /// Copied into the items subreport each time it prints, so it must be set before the report is
    /// generated.
    /// </summary>
    public bool HideItemName { get; set; }

    public bool ShowItemImage { get; set; }

    /// <summary>
    /// Forwarded to the items subreport as HideVendor.
    /// </summary>
    public bool HideVendorColumn { get; set; }

    /// <summary>
    /// Passed to the hide helper for the totals sub-band.
    /// </summary>
    public bool HideTotal { get; set; }

    public ContainerLoadTrackingReport()
    {
        InitializeComponent();
    }

    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);

        // Only the first element drives layout decisions, so the array must have at least one row.
        // Other data source types skip this block but still get SetHebrew.
        if (DataSource is ContainerLoadTrackingDataSourceRow[] orders)
        {
            if (!string.IsNullOrEmpty(orders[0].Barcode))
            {
                xrOrderBarCode.Text = orders[0].Barcode;
            }
            else
            {
                xrOrderBarCode.Visible = false;
            }

            // BeginInit and EndInit bracket the cell deletions so the table recalculates its
            // layout once after all removals.
            tData.BeginInit();
            // Each candidate cell is removed from every row, so a title and its value disappear
            // together and the columns stay aligned.
            foreach (var row in tData.Rows)
            {
                if (row is XRTableRow r)
                {
                    if (string.IsNullOrEmpty(orders[0].ContainerNumber))
                    {
                        r.DeleteCell(tcContainerNumberTitle);
                        r.DeleteCell(tcContainerNumberValue);
                    }

                    if (string.IsNullOrEmpty(orders[0].CustomDictionaries))
                    {
                        r.DeleteCell(tcCustomDictionaryTitle);
                        r.DeleteCell(tcCustomDictionaryValue);
                    }

                    if (string.IsNullOrEmpty(orders[0].CustomFields))
                    {
                        r.DeleteCell(tcCustomFieldTitle);
                        r.DeleteCell(tcCustomFieldValue);
                    }
                }
            }
            tData.EndInit();

            // Uses the configurable case label, e.g. a NumOfCasesName of "Cartons" gives "Total
            // Cartons:".
            tcTotalCasesTitle.Text = "Total " + orders[0].FormBuilderFields.NumOfCasesName + ":";
            RemoveEmptyLabels(orders[0]);
        }
        this.SetHebrew();
    }

    private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
    {
        var header = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
        var row = GetCurrentRow() as BaseReportRow;
        // Wrapped in a one-element array because the header subreport binds to a collection.
        header.DataSource = new[] { row };
    }

    private void ContainerLoadTrackingItemsSubReport_BeforePrint(object sender, CancelEventArgs e)
    {
        var items = (ContainerLoadTrackingItemsSubReport)((XRSubreport)sender).ReportSource;
        var currentOrder = GetCurrentRow() as ContainerLoadTrackingDataSourceRow;
        // Flags are set on the subreport before its DataSource so they are in place when it
        // prints.
        items.HideItemName = HideItemName;
        items.HideVendor = HideVendorColumn;
        items.FormBuilderFields = currentOrder?.FormBuilderFields ?? new ItemPackagingFormBuilderDataSourceRow();
        items.CustomColumnsTitles = currentOrder?.CustomColumns.ToList() ?? new List<Models.Shared.Base.NameDto>();

        var sourceList = currentOrder?.Items?.ToList() ?? new List<ContainerLoadTrackingDataSourceItemRow>();
        // All returns true on an empty list, so an order with no items hides the MP number and UOM
        // columns.
        items.HideMpNumber = sourceList.All(x => string.IsNullOrEmpty(x.MpNumber));
        items.HideUom = sourceList.All(x => string.IsNullOrEmpty(x.UnitOfMeasure));
        // Needs both the report option and at least one item with an image stream.
        items.ShowItemImage = ShowItemImage && sourceList.Any(x => x.ImageStream != null);
        // The two Any checks are independent, so one item with cartons and another with a carton
        // quantity still enable cases.
        items.UseCases = sourceList.Any(x => x.NumberOfCartons is not null) &&
                         sourceList.Any(x => x.QtyCarton is not null);

        items.DataSource = currentOrder?.Items?.ToList() ?? new List<ContainerLoadTrackingDataSourceItemRow>();
    }

    /// <summary>
    /// Hides controls whose source data is absent, through the shared helper.
    /// </summary>
    private void RemoveEmptyLabels(ContainerLoadTrackingDataSourceRow source)
    {
        // Stays null when the order has no notes, and that null goes straight to the helper.
        object[] orderNotes = source.OrderNotes?.Cast<object>().ToArray();
        HideOrderControlsMethods.TryHideControls(orderNotes, drOrderNotes);
        HideOrderControlsMethods.TryHideControls((object)HideTotal, sbTotal);

        // Passes the negation of the subreport's UseCases test, extended with the form builder's
        // ShowNumOfCasesColumn flag.
        HideOrderControlsMethods.TryHideControls((object)(!(source.Items.Any(x => x.NumberOfCartons is not null) &&
                                                            source.Items.Any(x => x.QtyCarton is not null) &&
                                                            source.FormBuilderFields.ShowNumOfCasesColumn)), trTotalCases);
    }

    /// <summary>
    /// Every control name must match a name in the layout resource. Each subreport gets a new
    /// report instance, and the object data source is typed to the order row for design-time
    /// binding.
    /// </summary>
    private void InitializeComponent()
    {
        var initializer = new ReportInitializer(this, "OMS.Reports.ContainerLoadTracking.ContainerLoadTrackingReport.vsrepx");

        topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
        detailBand1 = initializer.GetControl<DetailBand>("detailBand1");
        bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
        drOrderNotes = initializer.GetControl<DetailReportBand>("drOrderNotes");
        PageFooter = initializer.GetControl<PageFooterBand>("PageFooter");
        drItems = initializer.GetControl<DetailReportBand>("drItems");
        SubBand1 = initializer.GetControl<SubBand>("SubBand1");
        srHeader = initializer.GetControl<XRSubreport>("srHeader");
        srHeader.ReportSource = new DefaultHeaderSubReport();
        xrLine = initializer.GetControl<XRLine>("xrLine");
        xrOrderBarCode = initializer.GetControl<XRBarCode>("xrOrderBarCode");
        CLTNumber = initializer.GetControl<XRLabel>("CLTNumber");
        tInfo = initializer.GetControl<XRTable>("tInfo");
        tData = initializer.GetControl<XRTable>("tData");
        trInfoTitles = initializer.GetControl<XRTableRow>("trInfoTitles");
        trInfoValues = initializer.GetControl<XRTableRow>("trInfoValues");
        tcShipToTitle = initializer.GetControl<XRTableCell>("tcShipToTitle");
        tcShipToValue = initializer.GetControl<XRTableCell>("tcShipToValue");
        trDataTitles = initializer.GetControl<XRTableRow>("trDataTitles");
        trDataValues = initializer.GetControl<XRTableRow>("trDataValues");
        tcBookingTitle = initializer.GetControl<XRTableCell>("tcBookingTitle");
        tcContainerNumberTitle = initializer.GetControl<XRTableCell>("tcContainerNumberTitle");
        tcDepartureDateTitle = initializer.GetControl<XRTableCell>("tcDepartureDateTitle");
        tcEstArriveDateTitle = initializer.GetControl<XRTableCell>("tcEstArriveDateTitle");
        tcSheduledDeliveredDateTitle = initializer.GetControl<XRTableCell>("tcSheduledDeliveredDateTitle");
        tcCustomDictionaryTitle = initializer.GetControl<XRTableCell>("tcCustomDictionaryTitle");
        tcCustomFieldTitle = initializer.GetControl<XRTableCell>("tcCustomFieldTitle");
        tcBookingValue = initializer.GetControl<XRTableCell>("tcBookingValue");
        tcContainerNumberValue = initializer.GetControl<XRTableCell>("tcContainerNumberValue");
        tcDepartureDateValue = initializer.GetControl<XRTableCell>("tcDepartureDateValue");
        tcEstArriveDateValue = initializer.GetControl<XRTableCell>("tcEstArriveDateValue");
        tcSheduledDeliveredDateValue = initializer.GetControl<XRTableCell>("tcSheduledDeliveredDateValue");
        tcCustomDictionaryValue = initializer.GetControl<XRTableCell>("tcCustomDictionaryValue");
        tcCustomFieldValue = initializer.GetControl<XRTableCell>("tcCustomFieldValue");
        rtCustomDictionary = initializer.GetControl<XRRichText>("rtCustomDictionary");
        rtCustomField = initializer.GetControl<XRRichText>("rtCustomField");
        dOrderNotes = initializer.GetControl<DetailBand>("dOrderNotes");
        rfOrderNotes = initializer.GetControl<ReportFooterBand>("rfOrderNotes");
        xrOrderNoteText = initializer.GetControl<XRRichText>("xrOrderNoteText");
        lblOrderNotesFooterMargin = initializer.GetControl<XRLabel>("lblOrderNotesFooterMargin");
        xrPageInfo = initializer.GetControl<XRPageInfo>("xrPageInfo");
        dItems = initializer.GetControl<DetailBand>("dItems");
        this.ContainerLoadTrackingItemsSubReport = initializer.GetControl<XRSubreport>("ContainerLoadTrackingItemsSubReport");
        this.ContainerLoadTrackingItemsSubReport.ReportSource = new ContainerLoadTrackingItemsSubReport();
        sbTotal = initializer.GetControl<SubBand>("sbTotal");
        tTotals = initializer.GetControl<XRTable>("tTotals");
        trTotalQty = initializer.GetControl<XRTableRow>("trTotalQty");
        tcTotalQtyTitle = initializer.GetControl<XRTableCell>("tcTotalQtyTitle");
        tcTotalQtyValue = initializer.GetControl<XRTableCell>("tcTotalQtyValue");
        trTotalCases = initializer.GetControl<XRTableRow>("trTotalCases");
        tcTotalCasesTitle = initializer.GetControl<XRTableCell>("tcTotalCasesTitle");
        tcTotalCasesValue = initializer.GetControl<XRTableCell>("tcTotalCasesValue");
        trTotalCbm = initializer.GetControl<XRTableRow>("trTotalCbm");
        tcTotalCbmTitle = initializer.GetControl<XRTableCell>("tcTotalCbmTitle");
        tcTotalCbmValue = initializer.GetControl<XRTableCell>("tcTotalCbmValue");

        objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
        objectDataSource1.DataSource = typeof(ContainerLoadTrackingDataSourceRow);
    }
}
