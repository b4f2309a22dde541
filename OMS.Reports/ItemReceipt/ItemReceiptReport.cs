/*
 * Prints an item receipt from an array of ItemReceiptDataSourceRow, using only the first row to
 * shape the layout before printing. OnBeforePrint sets the receipt number and barcode, removes
 * empty columns from the two header tables, and hides empty sections through RemoveEmptyLabels.
 * During printing, the header and items subreport handlers feed the current row into their
 * subreports. The rich-text handlers read cell widths that the earlier column removal may already
 * have changed. The control fields are all filled by InitializeComponent from the embedded layout,
 * so it must run before any of these handlers.
 */
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources.ItemReceiptReport;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using OMS.Reports.DataSources;

namespace OMS.Reports.ItemReceipt;

/// <summary>
/// Report whose controls come from a layout resource, and whose visibility and column choices are
/// set per print from the bound data.
/// </summary>
public class ItemReceiptReport : DevExpress.XtraReports.UI.XtraReport
{
    private TopMarginBand TopMargin;
    private BottomMarginBand BottomMargin;
    private DetailBand Detail;
    private DetailReportBand rdOrderNotes;
    private DetailReportBand drTermsAndConditions;
    private PageHeaderBand PageHeader;
    private DetailReportBand drItems;
    private SubBand SubBand1;
    private XRTable tBillingAddress;
    private XRBarCode xrOrderBarCode;
    private XRLabel lblItemreceiptNumber;
    private XRTable tData;
    private XRTableRow xrTableRow13;
    private XRTableRow xrTableRow14;
    private XRTableRow trBillToBottomMargin;
    private XRTableCell tcVendorTitle;
    private XRTableCell tcVendorValue;
    private XRTableCell tableCell1;
    private XRTableRow trData1Titles;
    private XRTableRow trData1Values;
    private XRTableCell tcDateTitle;
    private XRTableCell tcDeliveryDateTitle;
    private XRTableCell tcTruckingInfoTitle;
    private XRTableCell tcReferenceTitle;
    private XRTableCell tcTermsTitle;
    private XRTableCell tcRequestedByTitle;
    private XRTableCell tcDateValue;
    private XRTableCell tcDeliveryDateValue;
    private XRTableCell tcTruckingInfoValue;
    private XRTableCell tcReferenceValue;
    private XRTableCell tcTermsValue;
    private XRTableCell tcRequestedByValue;
    private DetailBand dOrderNotes;
    private ReportFooterBand rfOrderNotes;
    private XRRichText xrOrderNoteText;
    private XRLabel lblOrderNotesFooterMargin;
    private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
    private DetailBand dTermsAndConditions;
    private XRLabel xrLabel17;
    private XRLabel xrLabel19;
    private XRSubreport srHeader;
    private XRLine line2;
    private XRLabel lblNameValue;
    private XRLabel lblNameTitle;
    private XRLabel lblNumber;
    private XRLine line1;
    private XRPageInfo lblPageInfo;
    private DetailBand dItems;
    private XRSubreport ItemReceiptItemsSubReport;
    private SubBand sbTotalQty;
    private XRLabel lblTotalValue;
    private XRLabel lblTotalTitle;
    private SubBand sbDisctionariesTable;
    private XRTable tData2;
    private XRTableRow trData2Titles;
    private XRTableCell tcBrandsTitle;
    private XRTableCell tcCustomDictionaryTitle;
    private XRTableCell tcCustomFieldTitle;
    private XRTableRow trData2Values;
    private XRTableCell tcBrandsValue;
    private XRTableCell tcCustomDictionaryValue;
    private XRTableCell tcCustomFieldValue;
    private XRRichText rtCustomDictionary;
    private XRRichText rtCustomField;
    /// <summary>
    /// Null until the first print where the first row has a number.
    /// </summary>
    private string itemReceiptNumberBaseText;

    public ItemReceiptReport()
    {
        InitializeComponent();
    }

    /// <summary>
    /// When false, the items subreport hides the units-per-case and number-of-cases columns
    /// whatever the item data holds.
    /// </summary>
    public bool UseCases { get; set; }

    /// <summary>
    /// Hides the vendor name title and value labels.
    /// </summary>
    public bool HideVendorName { get; set; }

    /// <summary>
    /// Only the first row of the data source drives layout decisions. If the data source is not a
    /// row array, the receipt number, barcode and table columns are left as laid out, and only
    /// SetHebrew runs.
    /// </summary>
    protected override void OnBeforePrint(CancelEventArgs e)
    {
        base.OnBeforePrint(e);

        if (DataSource is ItemReceiptDataSourceRow[] source)
        {
            if (!string.IsNullOrEmpty(source[0].Number))
            {
                // Builds from the layout's text captured at the first print, so printing the same
                // instance again shows the number once.
                this.itemReceiptNumberBaseText ??= this.lblItemreceiptNumber.Text;
                this.lblItemreceiptNumber.Text = this.itemReceiptNumberBaseText + " " + source[0].Number;
            }

            // The barcode is shown only when the row has both an Id and a non-empty Barcode.
            // Otherwise the control is hidden rather than left printing its layout text.
            if (source[0].Id is not null && !string.IsNullOrEmpty(source[0].Barcode))
            {
                this.xrOrderBarCode.Text = source[0].Barcode;
            }
            else
            {
                this.xrOrderBarCode.Visible = false;
            }

            RemoveEmptyLabels(source[0]);
            // Cell deletions are batched between BeginInit and EndInit so the table is updated
            // once after all removals. Each row is asked to delete both the title and the value
            // cell, so the title and values rows lose the column together.
            this.tData.BeginInit();

            foreach (var row in this.tData.Rows)
            {
                if (row is XRTableRow xrTableRow)
                {
                    if (string.IsNullOrEmpty(source[0].TruckingInfo))
                    {
                        xrTableRow.DeleteCell(this.tcTruckingInfoTitle);
                        xrTableRow.DeleteCell(this.tcTruckingInfoValue);
                    }

                    if (string.IsNullOrEmpty(source[0].DeliveryDate))
                    {
                        xrTableRow.DeleteCell(this.tcDeliveryDateTitle);
                        xrTableRow.DeleteCell(this.tcDeliveryDateValue);
                    }
                }
            }

            this.tData.EndInit();
            // Same removal for the second table, one column per empty field among Brands,
            // CustomDictionaries and CustomFields.
            this.tData2.BeginInit();

            foreach (var row in this.tData2.Rows)
            {
                if (row is XRTableRow xrTableRow)
                {
                    if (string.IsNullOrEmpty(source[0].Brands))
                    {
                        xrTableRow.DeleteCell(this.tcBrandsTitle);
                        xrTableRow.DeleteCell(this.tcBrandsValue);
                    }

                    if (string.IsNullOrEmpty(source[0].CustomDictionaries))
                    {
                        xrTableRow.DeleteCell(this.tcCustomDictionaryTitle);
                        xrTableRow.DeleteCell(this.tcCustomDictionaryValue);
                    }

                    if (string.IsNullOrEmpty(source[0].CustomFields))
                    {
                        xrTableRow.DeleteCell(this.tcCustomFieldTitle);
                        xrTableRow.DeleteCell(this.tcCustomFieldValue);
                    }
                }
            }

            this.tData2.EndInit();
        }

        // Runs whether or not the data source matched, after all layout changes have been made.
        this.SetHebrew();
    }

    /// <summary>
    /// Hides whole sections rather than single columns. The dictionaries sub-band goes only when
    /// Brands, CustomDictionaries and CustomFields are all empty; if any one has text, the band
    /// stays and OnBeforePrint removes just the empty columns.
    /// </summary>
    private void RemoveEmptyLabels(ItemReceiptDataSourceRow source)
    {
        var hideTermsTable = string.IsNullOrEmpty(source?.Brands) && string.IsNullOrEmpty(source?.CustomDictionaries)
                                                                  && string.IsNullOrEmpty(source?.CustomFields);

        HideOrderControlsMethods.TryHideControls(hideTermsTable, new XRControl[] { sbDisctionariesTable });

        HideOrderControlsMethods.TryHideControls(HideVendorName, new XRControl[] { this.lblNameTitle });
        HideOrderControlsMethods.TryHideControls(HideVendorName, new XRControl[] { this.lblNameValue });
        // The vendor address, notes and terms are passed as raw values or object arrays to
        // TryHideControls overloads, which decide from them whether each control is hidden.
        HideOrderControlsMethods.TryHideControls(source.VendorAddress, new XRControl[] { this.tBillingAddress });
        HideOrderControlsMethods.TryHideControls(!source.TotalQty.HasValue, new XRControl[] { this.sbTotalQty });

        HideOrderControlsMethods.TryHideControls(source.OrderNotes?.Cast<object>().ToArray(), new XRControl[] { this.rdOrderNotes });
        HideOrderControlsMethods.TryHideControls(source.TermsAndConditions?.Cast<object>().ToArray(), new XRControl[] { this.drTermsAndConditions });
    }

    /// <summary>
    /// The header subreport gets a one-element array holding the current row as a BaseReportRow. If
    /// the row is not that type, the array holds null.
    /// </summary>
    private void DefaultHeaderSubReport_BeforePrint(object? sender, CancelEventArgs? e)
    {
        var header = (DefaultHeaderSubReport)((XRSubreport)sender!).ReportSource;
        var currentRow = GetCurrentRow() as BaseReportRow;
        header.DataSource = new[] { currentRow };
    }

    /// <summary>
    /// Configures the items subreport from the current row's items before it prints. When the row
    /// or its Items is null, an empty list is used.
    /// </summary>
    private void ItemReceiptItemsSubReport_BeforePrint(object? sender, CancelEventArgs? e)
    {
        var subreport = (ItemReceiptItemsSubReport)((XRSubreport)sender!).ReportSource;
        var source = GetCurrentRow() as ItemReceiptDataSourceRow;
        subreport.FormBuilderFields = source?.FormBuilderFields ?? new ItemReceiptFormBuilderDataSourceRow();
        var itemsWithPallets = (source?.Items?.ToList() ?? new List<ItemReceiptDataSourceItemRow>()).ToList();
        // All returns true on an empty list, so with no items every Hide flag becomes true and
        // ShowItemImage becomes false. With UseCases true and items whose UnitsPerCase are {null,
        // 12}, HideUnitsPerCase is false.
        subreport.HidePallets = itemsWithPallets.All(x => string.IsNullOrEmpty(x.PalletName));
        subreport.HideUom = itemsWithPallets.All(x => string.IsNullOrEmpty(x.UnitOfMeasureName));
        subreport.ShowItemImage = itemsWithPallets.Any(x => x.ImageStream != null);
        subreport.HideUnitsPerCase = !UseCases || itemsWithPallets.All(x => !x.UnitsPerCase.HasValue);
        subreport.HideNumberOfCases = !UseCases || itemsWithPallets.All(x => !x.NumOfCases.HasValue);
        subreport.HideDamagedQty = itemsWithPallets.All(x => !x.DamagedQty.HasValue);
        subreport.CustomColumnsTitles = source?.CustomColumns?.ToList() ?? new List<Models.Shared.Base.NameDto>();
        subreport.DataSource = itemsWithPallets;
    }

    /// <summary>
    /// Copies the value cell's width at print time onto the rich-text control, but only when the
    /// row has custom dictionary text. The width therefore follows any width change the cell gained
    /// after OnBeforePrint deleted other columns from tData2.
    /// </summary>
    private void rtCustomDictionary_BeforePrint(object sender, CancelEventArgs e)
    {
        var row = GetCurrentRow() as ItemReceiptDataSourceRow;
        if (row is null || sender is not XRRichText rt)
        {
            return;
        }

        if (!string.IsNullOrEmpty(row.CustomDictionaries))
        {
            var storedWidth = tcCustomDictionaryValue.Width;
            rt.Width = storedWidth;
        }
    }

    /// <summary>
    /// Same width sync as rtCustomDictionary_BeforePrint, for the custom fields cell when the row
    /// has custom field text.
    /// </summary>
    private void rtCustomField_BeforePrint(object sender, CancelEventArgs e)
    {
        var row = GetCurrentRow() as ItemReceiptDataSourceRow;
        if (row is null || sender is not XRRichText rt)
        {
            return;
        }

        if (!string.IsNullOrEmpty(row.CustomFields))
        {
            var storedWidth = tcCustomFieldValue.Width;
            rt.Width = storedWidth;
        }
    }

    /// <summary>
    /// Loads the layout from the named embedded .repx resource and looks up every control by its
    /// layout name, so renaming a control in the layout breaks the matching lookup. It also creates
    /// both subreports' report sources and binds the object data source to the row type.
    /// </summary>
    private void InitializeComponent()
    {
        var reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ItemReceipt.ItemReceiptReport.repx");

        this.TopMargin = reportInitializer.GetControl<TopMarginBand>("TopMargin");
        this.BottomMargin = reportInitializer.GetControl<BottomMarginBand>("BottomMargin");
        this.Detail = reportInitializer.GetControl<DetailBand>("Detail");
        this.rdOrderNotes = reportInitializer.GetControl<DetailReportBand>("rdOrderNotes");
        this.drTermsAndConditions = reportInitializer.GetControl<DetailReportBand>("drTermsAndConditions");
        this.PageHeader = reportInitializer.GetControl<PageHeaderBand>("PageHeader");
        this.drItems = reportInitializer.GetControl<DetailReportBand>("drItems");
        this.SubBand1 = reportInitializer.GetControl<SubBand>("SubBand1");
        this.tBillingAddress = reportInitializer.GetControl<XRTable>("tBillingAddress");
        this.xrOrderBarCode = reportInitializer.GetControl<XRBarCode>("xrOrderBarCode");
        this.lblItemreceiptNumber = reportInitializer.GetControl<XRLabel>("lblItemreceiptNumber");
        this.tData = reportInitializer.GetControl<XRTable>("tData");
        this.xrTableRow13 = reportInitializer.GetControl<XRTableRow>("xrTableRow13");
        this.xrTableRow14 = reportInitializer.GetControl<XRTableRow>("xrTableRow14");
        this.trBillToBottomMargin = reportInitializer.GetControl<XRTableRow>("trBillToBottomMargin");
        this.tcVendorTitle = reportInitializer.GetControl<XRTableCell>("tcVendorTitle");
        this.tcVendorValue = reportInitializer.GetControl<XRTableCell>("tcVendorValue");
        this.tableCell1 = reportInitializer.GetControl<XRTableCell>("tableCell1");
        this.trData1Titles = reportInitializer.GetControl<XRTableRow>("trData1Titles");
        this.trData1Values = reportInitializer.GetControl<XRTableRow>("trData1Values");
        this.tcDateTitle = reportInitializer.GetControl<XRTableCell>("tcDateTitle");
        this.tcDeliveryDateTitle = reportInitializer.GetControl<XRTableCell>("tcDeliveryDateTitle");
        this.tcTruckingInfoTitle = reportInitializer.GetControl<XRTableCell>("tcTruckingInfoTitle");
        this.tcReferenceTitle = reportInitializer.GetControl<XRTableCell>("tcReferenceTitle");
        this.tcTermsTitle = reportInitializer.GetControl<XRTableCell>("tcTermsTitle");
        this.tcRequestedByTitle = reportInitializer.GetControl<XRTableCell>("tcRequestedByTitle");
        this.tcDateValue = reportInitializer.GetControl<XRTableCell>("tcDateValue");
        this.tcDeliveryDateValue = reportInitializer.GetControl<XRTableCell>("tcDeliveryDateValue");
        this.tcTruckingInfoValue = reportInitializer.GetControl<XRTableCell>("tcTruckingInfoValue");
        this.tcReferenceValue = reportInitializer.GetControl<XRTableCell>("tcReferenceValue");
        this.tcTermsValue = reportInitializer.GetControl<XRTableCell>("tcTermsValue");
        this.tcRequestedByValue = reportInitializer.GetControl<XRTableCell>("tcRequestedByValue");
        this.dOrderNotes = reportInitializer.GetControl<DetailBand>("dOrderNotes");
        this.rfOrderNotes = reportInitializer.GetControl<ReportFooterBand>("rfOrderNotes");
        this.xrOrderNoteText = reportInitializer.GetControl<XRRichText>("xrOrderNoteText");
        this.lblOrderNotesFooterMargin = reportInitializer.GetControl<XRLabel>("lblOrderNotesFooterMargin");
        this.dTermsAndConditions = reportInitializer.GetControl<DetailBand>("dTermsAndConditions");
        this.xrLabel17 = reportInitializer.GetControl<XRLabel>("xrLabel17");
        this.xrLabel19 = reportInitializer.GetControl<XRLabel>("xrLabel19");
        this.srHeader = reportInitializer.GetControl<XRSubreport>("srHeader");
        this.srHeader.ReportSource = new DefaultHeaderSubReport();
        this.line2 = reportInitializer.GetControl<XRLine>("line2");
        this.lblNameValue = reportInitializer.GetControl<XRLabel>("lblNameValue");
        this.lblNameTitle = reportInitializer.GetControl<XRLabel>("lblNameTitle");
        this.lblNumber = reportInitializer.GetControl<XRLabel>("lblNumber");
        this.line1 = reportInitializer.GetControl<XRLine>("line1");
        this.lblPageInfo = reportInitializer.GetControl<XRPageInfo>("lblPageInfo");
        this.dItems = reportInitializer.GetControl<DetailBand>("dItems");
        this.ItemReceiptItemsSubReport = reportInitializer.GetControl<XRSubreport>("ItemReceiptItemsSubReport");
        this.ItemReceiptItemsSubReport.ReportSource = new ItemReceiptItemsSubReport();
        this.sbTotalQty = reportInitializer.GetControl<SubBand>("sbTotalQty");
        this.lblTotalValue = reportInitializer.GetControl<XRLabel>("lblTotalValue");
        this.lblTotalTitle = reportInitializer.GetControl<XRLabel>("lblTotalTitle");
        this.sbDisctionariesTable = reportInitializer.GetControl<SubBand>("sbDisctionariesTable");
        this.tData2 = reportInitializer.GetControl<XRTable>("tData2");
        this.trData2Titles = reportInitializer.GetControl<XRTableRow>("trData2Titles");
        this.tcBrandsTitle = reportInitializer.GetControl<XRTableCell>("tcBrandsTitle");
        this.tcCustomDictionaryTitle = reportInitializer.GetControl<XRTableCell>("tcCustomDictionaryTitle");
        this.tcCustomFieldTitle = reportInitializer.GetControl<XRTableCell>("tcCustomFieldTitle");
        this.trData2Values = reportInitializer.GetControl<XRTableRow>("trData2Values");
        this.tcBrandsValue = reportInitializer.GetControl<XRTableCell>("tcBrandsValue");
        this.tcCustomDictionaryValue = reportInitializer.GetControl<XRTableCell>("tcCustomDictionaryValue");
        this.tcCustomFieldValue = reportInitializer.GetControl<XRTableCell>("tcCustomFieldValue");
        this.rtCustomDictionary = reportInitializer.GetControl<XRRichText>("rtCustomDictionary");
        this.rtCustomField = reportInitializer.GetControl<XRRichText>("rtCustomField");
        this.objectDataSource1 = reportInitializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
        this.objectDataSource1.DataSource = typeof(ItemReceiptDataSourceRow);
    }
}
