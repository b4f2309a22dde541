namespace OMS.Reports.VendorQuote {
    using DevExpress.XtraReports.UI;
    
    
    /// <summary>
    /// VendorQuoteOtherSoItemWebSubReport
    /// </summary>
    public partial class VendorQuoteOtherSoItemWebSubReport : DevExpress.XtraReports.UI.XtraReport {
        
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
        /// GroupHeader1
        /// </summary>
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;

        /// <summary>
        /// xrOtherItemsTable
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrOtherItemsTable;

        /// <summary>
        /// xrTableRow4
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;

        /// <summary>
        /// xrTableCellNumber
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellNumber;

        /// <summary>
        /// xrTableCellItemName
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemName;

        /// <summary>
        /// xrTableCellDescription
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellDescription;

        /// <summary>
        /// xrTableCellQty
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQty;

        /// <summary>
        /// xrTableCellUom
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUom;

        /// <summary>
        /// xrTableCellRate
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellRate;

        /// <summary>
        /// xrTableCellAmount
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellAmount;

        /// <summary>
        /// xrTableCellDate
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellDate;

        /// <summary>
        /// xrHeaderOtherItemsTable
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrHeaderOtherItemsTable;

        /// <summary>
        /// xrTableRow3
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;

        /// <summary>
        /// xrTableCellNumberTitle
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellNumberTitle;

        /// <summary>
        /// xrTableItemNameTitle
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableItemNameTitle;

        /// <summary>
        /// xrTableCellDescriptionTitle
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellDescriptionTitle;

        /// <summary>
        /// xrTableCellQtyTitle
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyTitle;

        /// <summary>
        /// xrTableCellUomTitle
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUomTitle;

        /// <summary>
        /// xrTableCellRateTitle
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellRateTitle;

        /// <summary>
        /// xrTableCellAmountTitle
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellAmountTitle;

        /// <summary>
        /// xrTableCellDateTitle
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellDateTitle;
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.VendorQuote.VendorQuoteOtherSoItemWebSubReport.repx");
            this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.GroupHeader1 = resources.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
            this.xrOtherItemsTable = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrOtherItemsTable");
            this.xrTableRow4 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow4");
            this.xrTableCellNumber = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellNumber");
            this.xrTableCellItemName = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemName");
            this.xrTableCellDescription = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescription");
            this.xrTableCellQty = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQty");
            this.xrTableCellUom = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUom");
            this.xrTableCellRate = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellRate");
            this.xrTableCellAmount = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellAmount");
            this.xrTableCellDate = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDate");
            this.xrHeaderOtherItemsTable = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderOtherItemsTable");
            this.xrTableRow3 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow3");
            this.xrTableCellNumberTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellNumberTitle");
            this.xrTableItemNameTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableItemNameTitle");
            this.xrTableCellDescriptionTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescriptionTitle");
            this.xrTableCellQtyTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyTitle");
            this.xrTableCellUomTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUomTitle");
            this.xrTableCellRateTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellRateTitle");
            this.xrTableCellAmountTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellAmountTitle");
            this.xrTableCellDateTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDateTitle");
        }
    }
}
