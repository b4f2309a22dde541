namespace OMS.Reports.ShippingSchedule
{
    public class ShippingScheduleAwaitingPOsItemsSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        private DevExpress.XtraReports.UI.XRTable xrMainTable;
        private DevExpress.XtraReports.UI.XRTableRow trValues;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellLeftMargin;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellLineNumber;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellShipOrderNumber;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCustomer;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellIncomingPO;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellPickStatus;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellPickNumber;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellPicker;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellPallets;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellOrderQty;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellType;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellRightMargin;
        private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
        private DevExpress.XtraReports.UI.XRTableRow trTitles;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellLeftMarginTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellLineNumberTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellShipOrderNumberTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCustomerTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellIncomingPOTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellPickStatusTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellPickNumberTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellPickerTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellPalletsTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellOrderQtyTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellTypeTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellRightMarginTitle;
        private DevExpress.XtraReports.UI.XRTable table1;
        private DevExpress.XtraReports.UI.XRTableRow tableRow1;
        private DevExpress.XtraReports.UI.XRTableCell tcBottom;


        public ShippingScheduleAwaitingPOsItemsSubReport()
        {
            this.InitializeComponent();
        }

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "JALNOTIA.Reports.ShippingSchedule.ShippingScheduleAwaitingPOsItemsSubReport.vsrepx");
            this.TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.GroupHeader1 = initializer.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
            this.GroupFooter1 = initializer.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>("GroupFooter1");
            this.xrMainTable = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            this.trValues = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trValues");
            this.xrTableCellLeftMargin = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLeftMargin");
            this.xrTableCellLineNumber = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLineNumber");
            this.xrTableCellShipOrderNumber = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellShipOrderNumber");
            this.xrTableCellCustomer = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCustomer");
            this.xrTableCellIncomingPO = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellIncomingPO");
            this.xrTableCellPickStatus = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellPickStatus");
            this.xrTableCellPickNumber = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellPickNumber");
            this.xrTableCellPicker = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellPicker");
            this.xrTableCellPallets = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellPallets");
            this.xrTableCellOrderQty = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellOrderQty");
            this.xrTableCellType = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellType");
            this.xrTableCellRightMargin = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellRightMargin");
            this.xrHeaderTable = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            this.trTitles = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTitles");
            this.xrTableCellLeftMarginTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLeftMarginTitle");
            this.xrTableCellLineNumberTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLineNumberTitle");
            this.xrTableCellShipOrderNumberTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellShipOrderNumberTitle");
            this.xrTableCellCustomerTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCustomerTitle");
            this.xrTableCellIncomingPOTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellIncomingPOTitle");
            this.xrTableCellPickStatusTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellPickStatusTitle");
            this.xrTableCellPickNumberTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellPickNumberTitle");
            this.xrTableCellPickerTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellPickerTitle");
            this.xrTableCellPalletsTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellPalletsTitle");
            this.xrTableCellOrderQtyTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellOrderQtyTitle");
            this.xrTableCellTypeTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellTypeTitle");
            this.xrTableCellRightMarginTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellRightMarginTitle");
            this.table1 = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table1");
            this.tableRow1 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow1");
            this.tcBottom = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBottom");
        }
        #endregion


    }
}
