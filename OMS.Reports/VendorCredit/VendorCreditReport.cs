/*
 * Builds a printable vendor credit document with DevExpress, taking its layout from an embedded
 * report definition. Before printing, the first data row supplies the total, the barcode, and
 * which bands, rows and brand cells to hide. Two subreports get their data from the current row in
 * their BeforePrint handlers. The header gets the row wrapped in a one-element array. The items
 * subreport gets the item list plus column flags copied from this report's Hide* and ShowItemImage
 * properties, so callers set those before printing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.VendorCredit;
using OMS.Shared.Common.Helpers;

namespace OMS.Reports.VendorCredit;

public class VendorCreditReport : XtraReport
{
    private TopMarginBand topMarginBand1;
    private DetailBand detailBand1;
    private BottomMarginBand bottomMarginBand1;
    private DetailReportBand DetailReport;
    private ReportHeaderBand ReportHeader;
    private XRTable tShippingAddress;
    private XRLabel lblVendorCreditNumber;
    private XRBarCode xrOrderBarCode;
    private XRTableRow trStop;
    private XRTableRow trShippingInstructionsTopBorder;
    private XRTableRow trShippingAddressTitle;
    private XRTableRow trShippingAddressValue;
    private XRTableCell tcStop;
    private XRTableCell tcShippingInstructionsTopBorder;
    private XRTableCell tcShippingAddressTitle;
    private XRTableCell tcShippingAddressValue;
    private SubBand sbData;
    private XRTable tData;
    private XRTableRow xrTableRow11;
    private XRTableRow xrTableRow12;
    private XRTableCell tcDateTitle;
    private XRTableCell tcReferenceNumberTitle;
    private XRTableCell tcStoreTitle;
    private XRTableCell tcBrandsTitle;
    private XRTableCell tcDateValue;
    private XRTableCell tcReferenceNumberValue;
    private XRTableCell tcStoreValue;
    private XRTableCell tcBrandsValue;
    private DetailBand Detail;
    private DetailReportBand drSubreport;
    private DetailReportBand drTotal;
    private DetailReportBand drOrderNotes;
    private DetailReportBand drTermsAndConditions;
    private DetailBand dbSubreport;
    private XRSubreport VendorCreditItemsSubReport;
    private DetailBand dbTotal;
    private XRLabel lblTotalTitle;
    private XRLabel lblTotalValue;
    private DetailBand dbOrderNotes;
    private ReportFooterBand rfOrderNotes;
    private XRRichText xrOrderNoteText;
    private XRLabel lblOrderNotesFooterMargin;
    private DetailBand dbTermsAndConditions;
    private XRLabel xrLabel19;
    private XRLabel xrLabel17;
    private XRSubreport srHeader;
    private XRPageInfo lblPageInfo;
    private XRLine xrLine1;
    private XRLabel label1;
    private XRLabel lblVendorName;
    private XRLabel label3;
    private XRLine line2;
    private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

    /// <summary>
    /// HideItemName, HideLocation, HideCost, HideAmount and HideCustomer are only copied onto the
    /// items subreport; HideTotal instead hides the drTotal band in RemoveEmptyLabels.
    /// </summary>
    public bool HideItemName { get; set; }
    
    public bool HideLocation { get; set; }
    
    public bool HideCost { get; set; }
    
    public bool HideAmount { get; set; }
    
    public bool HideCustomer{ get; set; }

    public bool HideTotal { get; set; }

    /// <summary>
    /// Has effect only when at least one item carries an ImageStream.
    /// </summary>
    public bool ShowItemImage { get; set; }

    public VendorCreditReport()
    {
        InitializeComponent();
    }

    protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
    {
        base.OnBeforePrint(e);
        
        // Null when the current row is not a VendorCreditDataSourceRow; the concatenation below
        // then yields just the formatted total.
        string currencySymbol = (GetCurrentRow() as VendorCreditDataSourceRow)?.CurrencySymbol;

        // Only source[0] drives the total, barcode, hidden bands and brand cells, so the array
        // must hold at least one row.
        if (DataSource is VendorCreditDataSourceRow[] source)
        {
            lblTotalValue.Text = currencySymbol + RoundHelper.FormatTotalString(source[0].Total!);            

            if (!string.IsNullOrEmpty(source[0].Barcode))
            {
                xrOrderBarCode.Text = source[0].Barcode;
            }
            else
            {
                // With no barcode text, the control is hidden rather than printed empty.
                xrOrderBarCode.Visible = false;
            }
            
            RemoveEmptyLabels(source[0]);
            
            // The cell deletions sit between BeginInit and EndInit so the table takes up its
            // changed layout together once editing ends.
            tData.BeginInit();
            foreach (var row in tData.Rows)
            {
                // Both rows are visited because the brands title and value cells sit in different
                // rows of tData.
                if (row is XRTableRow tableRow && string.IsNullOrEmpty(source[0].Brands))
                {
                    tableRow.DeleteCell(tcBrandsTitle);
                    tableRow.DeleteCell(tcBrandsValue);
                }
            }
            tData.EndInit();
        }
        
        this.SetHebrew();
    }

    private void DefaultHeaderSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // The cast relies on InitializeComponent assigning a DefaultHeaderSubReport as srHeader's
        // ReportSource.
        var subreport = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
        
        var dataSource = GetCurrentRow() as BaseReportRow;
        
        // The element is null when the current row is not a BaseReportRow.
        subreport.DataSource = new BaseReportRow[]
        {
            dataSource
        };
    }

    private void RemoveEmptyLabels(VendorCreditDataSourceRow source)
    {
        // The helper takes either a condition or an object array: the stop row hides when Stop has
        // no value, and drTotal follows HideTotal. A null notes or terms list reaches the helper
        // as a null array.
        HideOrderControlsMethods.TryHideControls(!source.Stop.HasValue, trStop);
        HideOrderControlsMethods.TryHideControls(HideTotal, drTotal);
        HideOrderControlsMethods.TryHideControls(source.OrderNotes?.Cast<object>().ToArray(), drOrderNotes);
        HideOrderControlsMethods.TryHideControls(source.TermsAndConditions?.Cast<object>().ToArray(), drTermsAndConditions);
    }

    private void VendorCreditItemsSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        VendorCreditItemsSubReports subreport = (VendorCreditItemsSubReports)((XRSubreport)sender).ReportSource;
        subreport.HideItemName = HideItemName;
        subreport.HideLocation = HideLocation;
        subreport.HideCost = HideCost;
        subreport.HideAmount = HideAmount;
        subreport.HideCustomer = HideCustomer;

        var order = GetCurrentRow() as VendorCreditDataSourceRow;
        
        // Each setting falls back to a default when there is no current vendor credit row.
        subreport.FormBuilderFields = order?.FormBuilderFields ?? new ItemPackagingFormBuilderDataSourceRow();
        subreport.CurrencySymbol = order?.CurrencySymbol;
        subreport.NotTrackableInventoryOrder = order?.NotTrackableInventoryOrder ?? false;
        subreport.CustomColumnsTitles = order?.CustomColumns?.ToList() ?? new();
        var items = order?.Items?.ToList() ?? new List<VendorCreditDataSourceItemRow>();
        // The subreport instance is created once in InitializeComponent, so HideUom is reset on
        // each print before being recomputed.
        subreport.HideUom = false;
        // All returns true on an empty list, so a credit with no items also hides the
        // unit-of-measure column.
        if (items.All(x => string.IsNullOrEmpty(x.UnitOfMeasureName)))
        {
            subreport.HideUom = true;
        }
        if (ShowItemImage)
        {
            if (items.Any(x => x.ImageStream != null))
            {
                subreport.ShowItemImage = true;
            }
        }

        // Both checks may be met by different items, e.g. one item with only NumberOfCartons and
        // another with only QtyCarton.
        if (items.Any(x => x.NumberOfCartons.HasValue))
        {
            if (items.Any(x => x.QtyCarton.HasValue))
            {
                subreport.UseCases = true;
            }
        }

        subreport.DataSource = order?.Items?.ToList() ?? new List<VendorCreditDataSourceItemRow>();
    }
    
    private void tShippingAddress_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var master = GetCurrentRow() as VendorCreditDataSourceRow;
        var xrTable = sender as XRTable;


        if (master == null || xrTable == null)
        {
            return;
        }

        // The x position stays at 403. Without a stop, the table sits at y=16; with a stop, at
        // y=0.
        xrTable.Location = !master.Stop.HasValue 
            ? new Point(403,16) 
            : new Point(403,0);
    }
    
    /// <summary>
    /// Each control is looked up by name in the embedded vsrepx, so the names must match that
    /// definition. The two subreports get fresh report instances here, and the data source schema
    /// is typed to VendorCreditDataSourceRow.
    /// </summary>
    private void InitializeComponent()
    {
        DevExpress.XtraReports.ReportInitializer voi = new DevExpress.XtraReports.ReportInitializer((DevExpress.XtraReports.UI.XtraReport)this, "OMS.Reports.VendorCredit.VendorCreditReport.vsrepx");
        this.topMarginBand1 = voi.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
        this.detailBand1 = voi.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
        this.bottomMarginBand1 = voi.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
        this.DetailReport = voi.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("DetailReport");
        this.ReportHeader = voi.GetControl<DevExpress.XtraReports.UI.ReportHeaderBand>("ReportHeader");
        this.tShippingAddress = voi.GetControl<DevExpress.XtraReports.UI.XRTable>("tShippingAddress");
        this.lblVendorCreditNumber = voi.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblVendorCreditNumber");
        this.xrOrderBarCode = voi.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrOrderBarCode");
        this.trStop = voi.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trStop");
        this.trShippingInstructionsTopBorder = voi.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trShippingInstructionsTopBorder");
        this.trShippingAddressTitle = voi.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trShippingAddressTitle");
        this.trShippingAddressValue = voi.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trShippingAddressValue");
        this.tcStop = voi.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcStop");
        this.tcShippingInstructionsTopBorder = voi.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShippingInstructionsTopBorder");
        this.tcShippingAddressTitle = voi.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShippingAddressTitle");
        this.tcShippingAddressValue = voi.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShippingAddressValue");
        this.sbData = voi.GetControl<DevExpress.XtraReports.UI.SubBand>("sbData");
        this.tData = voi.GetControl<DevExpress.XtraReports.UI.XRTable>("tData");
        this.xrTableRow11 = voi.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow11");
        this.xrTableRow12 = voi.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow12");
        this.tcDateTitle = voi.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDateTitle");
        this.tcReferenceNumberTitle = voi.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcReferenceNumberTitle");
        this.tcStoreTitle = voi.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcStoreTitle");
        this.tcBrandsTitle = voi.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBrandsTitle");
        this.tcDateValue = voi.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDateValue");
        this.tcReferenceNumberValue = voi.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcReferenceNumberValue");
        this.tcStoreValue = voi.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcStoreValue");
        this.tcBrandsValue = voi.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBrandsValue");
        this.Detail = voi.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
        this.drSubreport = voi.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drSubreport");
        this.drTotal = voi.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drTotal");
        this.drOrderNotes = voi.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drOrderNotes");
        this.drTermsAndConditions = voi.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drTermsAndConditions");
        this.dbSubreport = voi.GetControl<DevExpress.XtraReports.UI.DetailBand>("dbSubreport");
        this.VendorCreditItemsSubReport = voi.GetControl<DevExpress.XtraReports.UI.XRSubreport>("VendorCreditItemsSubReport");
        ((DevExpress.XtraReports.UI.SubreportBase)this.VendorCreditItemsSubReport).ReportSource = (DevExpress.XtraReports.UI.XtraReport)new OMS.Reports.VendorCredit.VendorCreditItemsSubReports();
        this.dbTotal = voi.GetControl<DevExpress.XtraReports.UI.DetailBand>("dbTotal");
        this.lblTotalTitle = voi.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblTotalTitle");
        this.lblTotalValue = voi.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblTotalValue");
        this.dbOrderNotes = voi.GetControl<DevExpress.XtraReports.UI.DetailBand>("dbOrderNotes");
        this.rfOrderNotes = voi.GetControl<DevExpress.XtraReports.UI.ReportFooterBand>("rfOrderNotes");
        this.xrOrderNoteText = voi.GetControl<DevExpress.XtraReports.UI.XRRichText>("xrOrderNoteText");
        this.lblOrderNotesFooterMargin = voi.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblOrderNotesFooterMargin");
        this.dbTermsAndConditions = voi.GetControl<DevExpress.XtraReports.UI.DetailBand>("dbTermsAndConditions");
        this.xrLabel19 = voi.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel19");
        this.xrLabel17 = voi.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel17");
        this.srHeader = voi.GetControl<DevExpress.XtraReports.UI.XRSubreport>("srHeader");
        ((DevExpress.XtraReports.UI.SubreportBase)this.srHeader).ReportSource = (DevExpress.XtraReports.UI.XtraReport)new OMS.Reports.DefaultHeaderSubReport();
        this.lblPageInfo = voi.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("lblPageInfo");
        this.xrLine1 = voi.GetControl<DevExpress.XtraReports.UI.XRLine>("xrLine1");
        this.label1 = voi.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
        this.lblVendorName = voi.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblVendorName");
        this.label3 = voi.GetControl<DevExpress.XtraReports.UI.XRLabel>("label3");
        this.line2 = voi.GetControl<DevExpress.XtraReports.UI.XRLine>("line2");
        this.objectDataSource1 = voi.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
        this.objectDataSource1.DataSource = (System.Object)(typeof(OMS.Reports.DataSources.VendorCredit.VendorCreditDataSourceRow));
    }
}
