#pragma warning disable 1591
namespace OMS.Reports.TransferOrder {
    using DevExpress.XtraReports.UI;
    
    
    /// <summary>
    /// Summary description for TransferOrderReceiptReport
    /// </summary>
    public partial class TransferOrderReceiptReport : DevExpress.XtraReports.UI.XtraReport {
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.TransferOrder.TransferOrderReceiptReport.repx");
            this.topMarginBand1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            this.detailBand1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
            this.bottomMarginBand1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            this.sbCompanyLogo = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbCompanyLogo");
            this.sbInfo = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbInfo");
            this.sbSubreport = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbSubreport");
            this.sbSum = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbSum");
            this.pbLogo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbLogo");
            this.tCustomer = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tCustomer");
            this.lblCompanyName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCompanyName");
            this.lblCompanyAddress = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCompanyAddress");
            this.trPhone = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trPhone");
            this.trWebsite = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trWebsite");
            this.tableRow2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow2");
            this.trBillFrom = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trBillFrom");
            this.trBillTo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trBillTo");
            this.trRegister = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trRegister");
            this.trUser = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trUser");
            this.tcPhoneValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPhoneValue");
            this.tcWebsiteValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcWebsiteValue");
            this.tcTransferOrderDate = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTransferOrderDate");
            this.tcTransferOrderNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTransferOrderNumber");
            this.tcBillFrom = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBillFrom");
            this.tcBillFromValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBillFromValue");
            this.tcBillTo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBillTo");
            this.tcBillToValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBillToValue");
            this.tcRegisterTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcRegisterTitle");
            this.tcRegisterValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcRegisterValue");
            this.tcUserTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcUserTitle");
            this.tcUserValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcUserValue");
            this.line8 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLine>("line8");
            this.ItemsSubreport = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ItemsSubreport");
            this.ItemsSubreport.ReportSource = new OMS.Reports.TransferOrder.TransferOrderReceiptItemsSubReport();
            this.tSum = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tSum");
            this.trTotal = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTotal");
            this.tcTotalTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTotalTitle");
            this.tcTotalQtyValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTotalQtyValue");
            this.objectDataSource1 = reportInitializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            this.objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.TransferOrderReport.TransferOrderReceiptDataSourceRow);
            this.dAccountBalance = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("dAccountBalance");
            this.drBottom = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drBottom");
            this.lblBarcodeNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblBarcodeNumber");
            this.xrBarCode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");
            this.dBarcode = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("dBarcode");
            this.drBarcode = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drBarcode");
        }
        private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
        private DevExpress.XtraReports.UI.DetailBand detailBand1;
        private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
        private DevExpress.XtraReports.UI.SubBand sbCompanyLogo;
        private DevExpress.XtraReports.UI.SubBand sbInfo;
        private DevExpress.XtraReports.UI.SubBand sbSubreport;
        private DevExpress.XtraReports.UI.SubBand sbSum;
        private DevExpress.XtraReports.UI.XRPictureBox pbLogo;
        private DevExpress.XtraReports.UI.XRTable tCustomer;
        private DevExpress.XtraReports.UI.XRLabel lblCompanyName;
        private DevExpress.XtraReports.UI.XRLabel lblCompanyAddress;
        private DevExpress.XtraReports.UI.XRTableRow trPhone;
        private DevExpress.XtraReports.UI.XRTableRow trWebsite;
        private DevExpress.XtraReports.UI.XRTableRow tableRow2;
        private DevExpress.XtraReports.UI.XRTableRow trBillFrom;
        private DevExpress.XtraReports.UI.XRTableRow trBillTo;
        private DevExpress.XtraReports.UI.XRTableRow trRegister;
        private DevExpress.XtraReports.UI.XRTableRow trUser;
        private DevExpress.XtraReports.UI.XRTableCell tcPhoneValue;
        private DevExpress.XtraReports.UI.XRTableCell tcWebsiteValue;
        private DevExpress.XtraReports.UI.XRTableCell tcTransferOrderDate;
        private DevExpress.XtraReports.UI.XRTableCell tcTransferOrderNumber;
        private DevExpress.XtraReports.UI.XRTableCell tcBillFrom;
        private DevExpress.XtraReports.UI.XRTableCell tcBillFromValue;
        private DevExpress.XtraReports.UI.XRTableCell tcBillTo;
        private DevExpress.XtraReports.UI.XRTableCell tcBillToValue;
        private DevExpress.XtraReports.UI.XRTableCell tcRegisterTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcRegisterValue;
        private DevExpress.XtraReports.UI.XRTableCell tcUserTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcUserValue;
        private DevExpress.XtraReports.UI.XRLine line8;
        private DevExpress.XtraReports.UI.XRSubreport ItemsSubreport;
        private DevExpress.XtraReports.UI.XRTable tSum;
        private DevExpress.XtraReports.UI.XRTableRow trTotal;
        private DevExpress.XtraReports.UI.XRTableCell tcTotalTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcTotalQtyValue;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        private DevExpress.XtraReports.UI.DetailBand dAccountBalance;
        private DevExpress.XtraReports.UI.DetailReportBand drBottom;
        private DevExpress.XtraReports.UI.XRLabel lblBarcodeNumber;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode;
        private DevExpress.XtraReports.UI.DetailBand dBarcode;
        private DevExpress.XtraReports.UI.DetailReportBand drBarcode;
    }
}
#pragma warning restore 1591
