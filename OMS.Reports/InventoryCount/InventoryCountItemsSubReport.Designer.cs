namespace OMS.Reports.InventoryCount {
    using DevExpress.XtraReports.UI;

    partial class InventoryCountItemsSubReport {

        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRTable xrMainTable;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRowValue;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellRowNumber;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellImage;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUpc;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemName;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellDescription;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellLocation;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellExpected;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCounted;
        private DevExpress.XtraReports.UI.XRTableCell xrTablCellUnitPerCase;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCases;
        private DevExpress.XtraReports.UI.XRPictureBox pbItemImage;
        private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellRowNumberTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellImageTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUpcTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemNameTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellDescriptionTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellLocationTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellExpectedTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCountedTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTablCellUnitPerCaseTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCasesTitle;

        /// <summary>
        /// Required method for designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            var e = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.InventoryCount.InventoryCountItemsSubReport.repx");
            TopMargin = e.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = e.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = e.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            GroupHeader1 = e.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
            xrMainTable = e.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            xrTableRowValue = e.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRowValue");
            xrTableCellRowNumber = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellRowNumber");
            xrTableCellImage = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellImage");
            xrTableCellUpc = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUpc");
            xrTableCellItemName = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemName");
            xrTableCellDescription = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescription");
            xrTableCellLocation = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLocation");
            xrTableCellExpected = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellExpected");
            xrTableCellCounted = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCounted");
            xrTablCellUnitPerCase = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTablCellUnitPerCase");
            xrTableCellCases = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCases");
            pbItemImage = e.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbItemImage");
            xrHeaderTable = e.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            xrTableRow2 = e.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow2");
            xrTableCellRowNumberTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellRowNumberTitle");
            xrTableCellImageTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellImageTitle");
            xrTableCellUpcTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUpcTitle");
            xrTableCellItemNameTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemNameTitle");
            xrTableCellDescriptionTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescriptionTitle");
            xrTableCellLocationTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLocationTitle");
            xrTableCellExpectedTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellExpectedTitle");
            xrTableCellCountedTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCountedTitle");
            xrTablCellUnitPerCaseTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTablCellUnitPerCaseTitle");
            xrTableCellCasesTitle = e.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCasesTitle");
        }
    }
}
