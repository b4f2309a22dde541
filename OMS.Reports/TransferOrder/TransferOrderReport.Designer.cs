#pragma warning disable 1591
namespace OMS.Reports.TransferOrder {
    using DevExpress.XtraReports.UI;
    
    
    /// <summary>
    /// Summary description for TransferOrderReport
    /// </summary>
    public partial class TransferOrderReport : DevExpress.XtraReports.UI.XtraReport {
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.TransferOrder.TransferOrderReport.vsrepx");
            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.PageHeader = reportInitializer.GetControl<DevExpress.XtraReports.UI.PageHeaderBand>("PageHeader");
            this.drOrderNotes = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drOrderNotes");
            this.drItems = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drItems");
            this.SubBand1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("SubBand1");
            this.SubBand2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("SubBand2");
            this.sbMemo = reportInitializer.GetControl<DevExpress.XtraReports.UI.SubBand>("sbMemo");
            this.lblTransferOrderNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblTransferOrderNumber");
            this.xrOrderBarCode = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrOrderBarCode");
            this.tData = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tData");
            this.trDataTitles = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trDataTitles");
            this.trDataValues = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trDataValues");
            this.tcDateTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDateTitle");
            this.tcReferenceNumberTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcReferenceNumberTitle");
            this.tcStoreFromTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcStoreFromTitle");
            this.tcStoreToTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcStoreToTitle");
            this.tcDateValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDateValue");
            this.tcReferenceNumberValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcReferenceNumberValue");
            this.tcStoreFromValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcStoreFromValue");
            this.tcStoreToValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcStoreToValue");
            this.lblMemo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblMemo");
            this.srHeader = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("srHeader");
            this.srHeader.ReportSource = new OMS.Reports.DefaultHeaderSubReport();
            this.lblPageInfo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("lblPageInfo");
            this.line1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLine>("line1");
            this.lblNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblNumber");
            this.line2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLine>("line2");
            this.dOrderNotes = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("dOrderNotes");
            this.xrOrderNoteText = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("xrOrderNoteText");
            this.dItems = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("dItems");
            this.drTotal = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailReportBand>("drTotal");
            this.TransferOrderItemsSubReport = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("TransferOrderItemsSubReport");
            this.TransferOrderItemsSubReport.ReportSource = new OMS.Reports.TransferOrder.TransferOrderItemsSubReport();
            this.dTotal = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("dTotal");
            this.lblSubtotalTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblSubtotalTitle");
            this.lblSubtotalValue = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblSubtotalValue");
        }
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.DetailReportBand drOrderNotes;
        private DevExpress.XtraReports.UI.DetailReportBand drItems;
        private DevExpress.XtraReports.UI.SubBand SubBand1;
        private DevExpress.XtraReports.UI.SubBand SubBand2;
        private DevExpress.XtraReports.UI.SubBand sbMemo;
        private DevExpress.XtraReports.UI.XRLabel lblTransferOrderNumber;
        private DevExpress.XtraReports.UI.XRBarCode xrOrderBarCode;
        private DevExpress.XtraReports.UI.XRTable tData;
        private DevExpress.XtraReports.UI.XRTableRow trDataTitles;
        private DevExpress.XtraReports.UI.XRTableRow trDataValues;
        private DevExpress.XtraReports.UI.XRTableCell tcDateTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcReferenceNumberTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcStoreFromTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcStoreToTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcDateValue;
        private DevExpress.XtraReports.UI.XRTableCell tcReferenceNumberValue;
        private DevExpress.XtraReports.UI.XRTableCell tcStoreFromValue;
        private DevExpress.XtraReports.UI.XRTableCell tcStoreToValue;
        private DevExpress.XtraReports.UI.XRLabel lblMemo;
        private DevExpress.XtraReports.UI.XRSubreport srHeader;
        private DevExpress.XtraReports.UI.XRPageInfo lblPageInfo;
        private DevExpress.XtraReports.UI.XRLine line1;
        private DevExpress.XtraReports.UI.XRLabel lblNumber;
        private DevExpress.XtraReports.UI.XRLine line2;
        private DevExpress.XtraReports.UI.DetailBand dOrderNotes;
        private DevExpress.XtraReports.UI.XRRichText xrOrderNoteText;
        private DevExpress.XtraReports.UI.DetailBand dItems;
        private DevExpress.XtraReports.UI.DetailReportBand drTotal;
        private DevExpress.XtraReports.UI.XRSubreport TransferOrderItemsSubReport;
        private DevExpress.XtraReports.UI.DetailBand dTotal;
        private DevExpress.XtraReports.UI.XRLabel lblSubtotalTitle;
        private DevExpress.XtraReports.UI.XRLabel lblSubtotalValue;
    }
}
#pragma warning restore 1591
