/*
 * Defines a label report with no runtime logic of its own. The constructor calls
 * InitializeComponent, which loads the bands, an eight-row table, a barcode and its number label
 * from an embedded .vsrepx layout resource. Each control is stored in a field under its layout
 * name.
 */
using System.Drawing.Printing;
using OMS.Reports.Core.Extensions;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.Label.RecordInventoryLabel;

#nullable disable
namespace OMS.Reports.Label.RecordInventoryLabel;

public class RecordInventoryGenericLabelReport : XtraReport
{
    private TopMarginBand TopMargin;
    private BottomMarginBand BottomMargin;
    private DetailBand Detail;
    private XRTable tData;
    private XRTableRow tr1;
    private XRTableRow tr2;
    private XRTableRow tr3;
    private XRTableRow tr4;
    private XRTableRow tr5;
    private XRTableRow tr6;
    private XRTableRow tr7;
    private XRTableRow tr8;
    private XRTableCell tcItemTitle;
    private XRTableCell tcQtyTitle;
    private XRTableCell tcItemNameValue;
    private XRTableCell tcQtyValue;
    private XRTableCell tcItemDescriptionValue;
    private XRTableCell tcEmpty;
    private XRTableCell tcEmpty1;
    private XRTableCell tcQtyPerCaseTitle;
    private XRTableCell tcEmpty2;
    private XRTableCell tcQtyPerCaseValue;
    private XRTableCell tcBarcode;
    private XRLabel lblBarcodeNumber;
    private XRBarCode xrBarCode;
    private XRTableCell tableCell1;
    private XRTableCell tcMfgDateTitle;
    private XRTableCell tableCell2;
    private XRTableCell tcMfgDateValue;

    public RecordInventoryGenericLabelReport()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Each GetControl call looks up a control by its exact name in the layout resource, so
    /// renaming a control there also means changing the matching string here.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.RecordInventoryLabel.RecordInventoryGenericLabelReport.vsrepx");
      this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
      this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
      this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
      this.tData = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tData");
      this.tr1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr1");
      this.tr2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr2");
      this.tr3 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr3");
      this.tr4 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr4");
      this.tr5 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr5");
      this.tr6 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr6");
      this.tr7 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr7");
      this.tr8 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr8");
      this.tcItemTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcItemTitle");
      this.tcQtyTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQtyTitle");
      this.tcItemNameValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcItemNameValue");
      this.tcQtyValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQtyValue");
      this.tcItemDescriptionValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcItemDescriptionValue");
      this.tcEmpty = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEmpty");
      this.tcEmpty1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEmpty1");
      this.tcQtyPerCaseTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQtyPerCaseTitle");
      this.tcEmpty2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEmpty2");
      this.tcQtyPerCaseValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQtyPerCaseValue");
      this.tcBarcode = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBarcode");
      this.lblBarcodeNumber = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBarcodeNumber");
      this.xrBarCode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
      this.tableCell1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell1");
      this.tcMfgDateTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMfgDateTitle");
      this.tableCell2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell2");
      this.tcMfgDateValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcMfgDateValue");
    }
}
