using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.ShipOrderReport.LtlIntegration;
using DevExpress.Drawing;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting.Drawing;

namespace OMS.Reports.ShipOrder.LtlIntegration;

public class StampsShipOrderReport : XtraReport
{
    private DetailBand detailBand1;
    private TopMarginBand topMarginBand1;
    private BottomMarginBand bottomMarginBand1;
    private SubBand sbInfo;
    private SubBand sbTable;
    private SubBand sbItems;
    private SubBand sbMemo;
    private SubBand sbTermsAndConditions;
    private SubBand sbExternamLabel;
    private SubBand SubBand1;
    private XRTable tInfo;
    private XRPictureBox pbLogo;
    private XRLabel lblCompanyAddress;
    private XRTableRow trOrderNumber;
    private XRTableRow trDate;
    private XRTableRow trCustomerPo;
    private XRTableRow trInvoiceNumber;
    private XRTableRow trVendorPo;
    private XRTableRow trPackgeType;
    private XRTableCell tcOrderNumberTitle;
    private XRTableCell tcOrderNumberValue;
    private XRTableCell tcDateTitle;
    private XRTableCell tcDateValue;
    private XRTableCell tcCustomerPoTitle;
    private XRTableCell tcCustomerPoValue;
    private XRTableCell tcInvoiceNumberTitle;
    private XRTableCell tcInvoiceNumberValue;
    private XRTableCell tcVendorPoTitle;
    private XRTableCell tcVendorPoValue;
    private XRTableCell tcPackageTypeTitle;
    private XRTableCell tcPackageTypeValue;
    private XRTable tAddress;
    private XRTableRow xrTableRow7;
    private XRTableRow xrTableRow8;
    private XRTableCell tcShipToTitle;
    private XRTableCell tcEmpty1;
    private XRTableCell tcOrderInformationTitle;
    private XRTableCell tcShipToValue;
    private XRTableCell tcEmpty2;
    private XRTableCell tcOrderInformationValue;
    private XRSubreport StampsShipOrderItemsSubReport;
    private XRSubreport OrderNotesSubReport;
    private XRLabel lblMemoValue;
    private XRLabel lblMemoTitle;
    private XRLabel lblTermsValue;
    private XRLabel lblTermsTitle;
    private XRPictureBox pbStampsImage;
    private XRLabel sbWatermark;
    private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
    private XRControlStyle headerBoldStyle;
    private XRControlStyle childPaddingStyle;
    private CalculatedField ItemDescriptionNotNull;

    public StampsShipOrderReport()
    {
        InitializeComponent();
    }

    protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
    {
        base.OnBeforePrint(e);

        if (DataSource is StampsShipOrderDataSourceRow[] data)
        {
            if (data.FirstOrDefault()?.LabelSize == LtlLabelSize.Size40X80)
            {
                PageHeight = 800;
            }

            var formBuilder = data[0].FormBuilderFields;
            tcOrderNumberTitle.Text = formBuilder.OrderNumberName + ":";
            tcDateTitle.Text = formBuilder.DateName + ":";
            tcCustomerPoTitle.Text = formBuilder.CustomerPoName + ":";
            tcInvoiceNumberTitle.Text = formBuilder.InvoiceNumberName + ":";
            tcVendorPoTitle.Text = formBuilder.VendorPoName + ":";
            tcPackageTypeTitle.Text = formBuilder.PackageTypeName + ":";
            tcShipToTitle.Text = formBuilder.ShipToName;
            tcOrderInformationTitle.Text = formBuilder.OrderInformationName;
            lblMemoTitle.Text = formBuilder.MemoName;
            lblTermsTitle.Text = formBuilder.TermsAndConditionsName;
            trOrderNumber.Visible = formBuilder.ShowOrderNumber;
            trDate.Visible = formBuilder.ShowDate;
            trCustomerPo.Visible = formBuilder.ShowCustomerPo;
            trInvoiceNumber.Visible = formBuilder.ShowInvoiceNumber;
            trVendorPo.Visible = formBuilder.ShowVendorPo;
            trPackgeType.Visible = formBuilder.ShowPackageType;
            
            RemoveEmptyLabels(data[0], formBuilder);
        }
        
        this.SetHebrew();
    }

    private void StampsShipOrderItemsSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var subReport = (StampsShipOrderItemsSubReport)((XRSubreport)sender).ReportSource;
        var currentRow = GetCurrentRow() as StampsShipOrderDataSourceRow;
        subReport.FormBuilderFields = currentRow?.FormBuilderFields;
        subReport.DataSource = currentRow?.Items?.ToList() ?? new List<StampsShipOrderDataSourceItemRow>();
    }

    private void OrderNotesSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var subReport = (XRSubreport)sender;
        var stampsSubReport = (StampsShipOrderNotesSubReport)subReport.ReportSource;
        var currentRow = GetCurrentRow() as StampsShipOrderDataSourceRow;
        var orderNotes = currentRow?.OrderNotes?.ToList() ?? new List<OrderNoteReportRow>();
        subReport.Visible = orderNotes.Count != 0;
        stampsSubReport.DataSource = orderNotes;
    }

    private void pbLogo_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var row = GetCurrentRow() as StampsShipOrderDataSourceRow;
        if (row == null)
            return;

        if (row.CompanyLogoStream is { Length: > 0 })
        {
            row.CompanyLogoStream.Seek(0, System.IO.SeekOrigin.Begin);
            var image = ReportImageHelper.FromStreamSafe(row.CompanyLogoStream);
            pbLogo.ImageSource = image != null ? new ImageSource(image) : null;
            return;
        }
        pbLogo.ImageSource = null;
    }

    private void RemoveEmptyLabels(StampsShipOrderDataSourceRow source, StampsShipOrderFormBuilderDataSourceRow formBuilder)
    {
        bool hasNoOrderNumber = string.IsNullOrEmpty(source.SONumber) || (source.GeneratePelvevexLabel && !source.DoNotPrintExternalPackingSlip);
        bool hideBothSections = !formBuilder.ShowShipTo && !formBuilder.ShowOrderInformation;

        (hasNoOrderNumber || hideBothSections).TryHideControls(sbTable);

        (!formBuilder.ShowShipTo).TryHideControls(tcShipToTitle);
        (!formBuilder.ShowShipTo).TryHideControls(tcShipToValue);
        (!formBuilder.ShowShipTo).TryHideControls(tcEmpty1);
        (!formBuilder.ShowShipTo).TryHideControls(tcEmpty2);

        (!formBuilder.ShowOrderInformation).TryHideControls(tcOrderInformationTitle);
        (!formBuilder.ShowOrderInformation).TryHideControls(tcOrderInformationValue);
        (!formBuilder.ShowOrderInformation).TryHideControls(tcEmpty1);
        (!formBuilder.ShowOrderInformation).TryHideControls(tcEmpty2);

        hasNoOrderNumber.TryHideControls(sbInfo);
        hasNoOrderNumber.TryHideControls(sbInfo);
        hasNoOrderNumber.TryHideControls(sbItems);

        (hasNoOrderNumber || !formBuilder.ShowMemo).TryHideControls(sbMemo);
        (hasNoOrderNumber || !formBuilder.ShowTermsAndConditions).TryHideControls(sbTermsAndConditions);

        source.Memo.TryHideControls(lblMemoTitle);
        source.TermsAndConditions.TryHideControls(sbTermsAndConditions);
        source.Watermark.TryHideControls(sbWatermark);
    }
    
    private void pbStampsImage_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
        var row = GetCurrentRow() as StampsShipOrderDataSourceRow;
        if (row == null)
            return;
        
        if (row.StampsLabelImage != null)
        {
            row.StampsLabelImage.Seek(0, System.IO.SeekOrigin.Begin);
            var image = ReportImageHelper.FromStreamSafe(row.StampsLabelImage);
            pbStampsImage.ImageSource = image != null ? new ImageSource(image) : null;
            return;
        }
        pbStampsImage.ImageSource = null;
    }

    private void InitializeComponent()
    {
        var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ShipOrder.LtlIntegration.StampsShipOrderReport.vsrepx");

        detailBand1 = initializer.GetControl<DetailBand>("detailBand1");
        topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
        bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
        sbInfo = initializer.GetControl<SubBand>("sbInfo");
        sbTable = initializer.GetControl<SubBand>("sbTable");
        sbItems = initializer.GetControl<SubBand>("sbItems");
        sbMemo = initializer.GetControl<SubBand>("sbMemo");
        sbTermsAndConditions = initializer.GetControl<SubBand>("sbTermsAndConditions");
        sbExternamLabel = initializer.GetControl<SubBand>("sbExternamLabel");
        SubBand1 = initializer.GetControl<SubBand>("SubBand1");
        tInfo = initializer.GetControl<XRTable>("tInfo");
        pbLogo = initializer.GetControl<XRPictureBox>("pbLogo");
        lblCompanyAddress = initializer.GetControl<XRLabel>("lblCompanyAddress");
        trOrderNumber = initializer.GetControl<XRTableRow>("trOrderNumber");
        trDate = initializer.GetControl<XRTableRow>("trDate");
        trCustomerPo = initializer.GetControl<XRTableRow>("trCustomerPo");
        trInvoiceNumber = initializer.GetControl<XRTableRow>("trInvoiceNumber");
        trVendorPo = initializer.GetControl<XRTableRow>("trVendorPo");
        trPackgeType = initializer.GetControl<XRTableRow>("trPackgeType");
        tcOrderNumberTitle = initializer.GetControl<XRTableCell>("tcOrderNumberTitle");
        tcOrderNumberValue = initializer.GetControl<XRTableCell>("tcOrderNumberValue");
        tcDateTitle = initializer.GetControl<XRTableCell>("tcDateTitle");
        tcDateValue = initializer.GetControl<XRTableCell>("tcDateValue");
        tcCustomerPoTitle = initializer.GetControl<XRTableCell>("tcCustomerPoTitle");
        tcCustomerPoValue = initializer.GetControl<XRTableCell>("tcCustomerPoValue");
        tcInvoiceNumberTitle = initializer.GetControl<XRTableCell>("tcInvoiceNumberTitle");
        tcInvoiceNumberValue = initializer.GetControl<XRTableCell>("tcInvoiceNumberValue");
        tcVendorPoTitle = initializer.GetControl<XRTableCell>("tcVendorPoTitle");
        tcVendorPoValue = initializer.GetControl<XRTableCell>("tcVendorPoValue");
        tcPackageTypeTitle = initializer.GetControl<XRTableCell>("tcPackageTypeTitle");
        tcPackageTypeValue = initializer.GetControl<XRTableCell>("tcPackageTypeValue");
        tAddress = initializer.GetControl<XRTable>("tAddress");
        xrTableRow7 = initializer.GetControl<XRTableRow>("xrTableRow7");
        xrTableRow8 = initializer.GetControl<XRTableRow>("xrTableRow8");
        tcShipToTitle = initializer.GetControl<XRTableCell>("tcShipToTitle");
        tcEmpty1 = initializer.GetControl<XRTableCell>("tcEmpty1");
        tcOrderInformationTitle = initializer.GetControl<XRTableCell>("tcOrderInformationTitle");
        tcShipToValue = initializer.GetControl<XRTableCell>("tcShipToValue");
        tcEmpty2 = initializer.GetControl<XRTableCell>("tcEmpty2");
        tcOrderInformationValue = initializer.GetControl<XRTableCell>("tcOrderInformationValue");
        this.StampsShipOrderItemsSubReport = initializer.GetControl<XRSubreport>("StampsShipOrderItemsSubReport");
        this.StampsShipOrderItemsSubReport.ReportSource = new StampsShipOrderItemsSubReport();
        OrderNotesSubReport = initializer.GetControl<XRSubreport>("OrderNotesSubReport");
        OrderNotesSubReport.ReportSource = new StampsShipOrderNotesSubReport();
        lblMemoValue = initializer.GetControl<XRLabel>("lblMemoValue");
        lblMemoTitle = initializer.GetControl<XRLabel>("lblMemoTitle");
        lblTermsValue = initializer.GetControl<XRLabel>("lblTermsValue");
        lblTermsTitle = initializer.GetControl<XRLabel>("lblTermsTitle");
        pbStampsImage = initializer.GetControl<XRPictureBox>("pbStampsImage");
        sbWatermark = initializer.GetControl<XRLabel>("sbWatermark");
        objectDataSource1 = initializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
        ItemDescriptionNotNull = initializer.GetCalculatedField("ItemDescriptionNotNull");
        headerBoldStyle = initializer.GetStyle("headerBoldStyle");
        childPaddingStyle = initializer.GetStyle("childPaddingStyle");
    }
}
