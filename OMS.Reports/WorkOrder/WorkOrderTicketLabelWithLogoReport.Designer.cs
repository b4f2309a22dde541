namespace OMS.Reports.WorkOrder {
    using DevExpress.XtraReports.UI;
    
    
    /// <summary>
    /// WorkOrderTicketLabelWithLogoReport
    /// </summary>
    public partial class WorkOrderTicketLabelWithLogoReport : DevExpress.XtraReports.UI.XtraReport {
        
        /// <summary>
        /// TopMargin
        /// </summary>
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;

        /// <summary>
        /// BottomMargin
        /// </summary>
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;

        /// <summary>
        /// Detail
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;

        /// <summary>
        /// lblCompanyAddress
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblCompanyAddress;

        /// <summary>
        /// pbLogo
        /// </summary>
        private DevExpress.XtraReports.UI.XRPictureBox pbLogo;

        /// <summary>
        /// tData
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable tData;

        /// <summary>
        /// tr1
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow tr1;

        /// <summary>
        /// tr2
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow tr2;

        /// <summary>
        /// tr3
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow tr3;

        /// <summary>
        /// tr4
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow tr4;

        /// <summary>
        /// tcQty
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell tcQty;

        /// <summary>
        /// tcUpc
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell tcUpc;

        /// <summary>
        /// lblQtyValue
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblQtyValue;

        /// <summary>
        /// lblQtyTitle
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblQtyTitle;

        /// <summary>
        /// bcUpcBarcode
        /// </summary>
        private DevExpress.XtraReports.UI.XRBarCode bcUpcBarcode;

        /// <summary>
        /// lblUpcTitle
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblUpcTitle;

        /// <summary>
        /// tcItemName
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell tcItemName;

        /// <summary>
        /// tcDate
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell tcDate;

        /// <summary>
        /// lblItemNameValue
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblItemNameValue;

        /// <summary>
        /// lblItemNameTitle
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblItemNameTitle;

        /// <summary>
        /// lblDateValue
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblDateValue;

        /// <summary>
        /// lblDateTitle
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblDateTitle;

        /// <summary>
        /// tcDescription
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell tcDescription;

        /// <summary>
        /// lblDescriptionValue
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblDescriptionValue;

        /// <summary>
        /// tcCaseNmber
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell tcCaseNmber;

        /// <summary>
        /// label1
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel label1;

        /// <summary>
        /// lblCaseNumberValue
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblCaseNumberValue;

        /// <summary>
        /// lblCaseNumberTitle
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel lblCaseNumberTitle;

        /// <summary>
        /// bcBarcode
        /// </summary>
        private DevExpress.XtraReports.UI.XRBarCode bcBarcode;

        /// <summary>
        /// objectDataSource1
        /// </summary>
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.WorkOrder.WorkOrderTicketLabelWithLogoReport.vsrepx");
            this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.lblCompanyAddress = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCompanyAddress");
            this.pbLogo = resources.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbLogo");
            this.tData = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tData");
            this.tr1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr1");
            this.tr2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr2");
            this.tr3 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr3");
            this.tr4 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tr4");
            this.tcQty = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcQty");
            this.tcUpc = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcUpc");
            this.lblQtyValue = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblQtyValue");
            this.lblQtyTitle = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblQtyTitle");
            this.bcUpcBarcode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("bcUpcBarcode");
            this.lblUpcTitle = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblUpcTitle");
            this.tcItemName = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcItemName");
            this.tcDate = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDate");
            this.lblItemNameValue = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblItemNameValue");
            this.lblItemNameTitle = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblItemNameTitle");
            this.lblDateValue = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDateValue");
            this.lblDateTitle = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDateTitle");
            this.tcDescription = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcDescription");
            this.lblDescriptionValue = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblDescriptionValue");
            this.tcCaseNmber = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCaseNmber");
            this.label1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
            this.lblCaseNumberValue = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCaseNumberValue");
            this.lblCaseNumberTitle = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCaseNumberTitle");
            this.bcBarcode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("bcBarcode");
            this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            this.objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.Workorder.WorkOrderTicketDataSourceRow);
        }
    }
}
