namespace OMS.Reports.InventoryAdjustment {
    using DevExpress.XtraReports.UI;

    partial class InventoryAdjustmentSubReport {

        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRTable xrMainTable;
        private DevExpress.XtraReports.UI.XRTableRow trValues;
        private DevExpress.XtraReports.UI.XRTableCell tableCell2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellImage;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemName;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellLocation;
        private DevExpress.XtraReports.UI.XRTableCell tableCell7;
        private DevExpress.XtraReports.UI.XRTableCell tableCell4;
        private DevExpress.XtraReports.UI.XRTableCell tableCell3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUomValue;
        private DevExpress.XtraReports.UI.XRPictureBox pbItemImage;
        private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
        private DevExpress.XtraReports.UI.XRTableRow trTitles;
        private DevExpress.XtraReports.UI.XRTableCell tableCell1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellImageTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemNameTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellLocationTitle;
        private DevExpress.XtraReports.UI.XRTableCell tableCell6;
        private DevExpress.XtraReports.UI.XRTableCell tableCell8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellOrderQtyTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUomTitle;

        /// <summary>
        /// Required method for designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            var e = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.InventoryAdjustment.InventoryAdjustmentSubReport.vsrepx");
            TopMargin = e.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = e.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = e.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            GroupHeader1 = e.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
            xrMainTable = e.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            trValues = e.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trValues");
            tableCell2 = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell2");
            xrTableCellImage = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellImage");
            xrTableCellItemName = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemName");
            xrTableCellLocation = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLocation");
            tableCell7 = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell7");
            tableCell4 = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell4");
            tableCell3 = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell3");
            xrTableCellUomValue = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUomValue");
            pbItemImage = e.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbItemImage");
            xrHeaderTable = e.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            trTitles = e.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTitles");
            tableCell1 = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell1");
            xrTableCellImageTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellImageTitle");
            xrTableCellItemNameTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemNameTitle");
            xrTableCellLocationTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLocationTitle");
            tableCell6 = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell6");
            tableCell8 = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell8");
            xrTableCellOrderQtyTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellOrderQtyTitle");
            xrTableCellUomTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUomTitle");
        }
    }
}
