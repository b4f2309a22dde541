namespace OMS.Reports.Movement
{
    partial class MovementsReplenishmentItemsSubReport
    {
        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Movement.MovementsReplenishmentItemsSubReport.vsrepx");
            this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.GroupHeader1 = resources.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
            this.xrMainTable = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            this.xrTableRowValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRowValue");
            this.xrTableCellName = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellName");
            this.xrTablCellStoreFrom = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTablCellStoreFrom");
            this.xrTablCellStoreTo = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTablCellStoreTo");
            this.xrTableCellFromLocation = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellFromLocation");
            this.xrTableCellQtyFromLocation = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyFromLocation");
            this.xrTablCellToLocation = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTablCellToLocation");
            this.xrTablCellQtyToLocation = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTablCellQtyToLocation");
            this.xrTablCellMoveQty = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTablCellMoveQty");
            this.bcItemBarcode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("bcItemBarcode");
            this.rtName = resources.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtName");
            this.xrHeaderTable = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            this.trHeader = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trHeader");
            this.xrTableCellNameTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellNameTitle");
            this.xrTablCellStoreFromTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTablCellStoreFromTitle");
            this.xrTablCellStoreToTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTablCellStoreToTitle");
            this.xrTableCellFromLocationTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellFromLocationTitle");
            this.xrTableCellQtyFromLocationTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyFromLocationTitle");
            this.xrTablCellToLocationTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTablCellToLocationTitle");
            this.xrTablCellQtyToLocationTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTablCellQtyToLocationTitle");
            this.xrTablCellMoveQtyTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTablCellMoveQtyTitle");
        }

        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRTable xrMainTable;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRowValue;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellName;
        private DevExpress.XtraReports.UI.XRTableCell xrTablCellStoreFrom;
        private DevExpress.XtraReports.UI.XRTableCell xrTablCellStoreTo;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellFromLocation;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyFromLocation;
        private DevExpress.XtraReports.UI.XRTableCell xrTablCellToLocation;
        private DevExpress.XtraReports.UI.XRTableCell xrTablCellQtyToLocation;
        private DevExpress.XtraReports.UI.XRTableCell xrTablCellMoveQty;
        private DevExpress.XtraReports.UI.XRBarCode bcItemBarcode;
        private DevExpress.XtraReports.UI.XRRichText rtName;
        private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
        private DevExpress.XtraReports.UI.XRTableRow trHeader;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellNameTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTablCellStoreFromTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTablCellStoreToTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellFromLocationTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyFromLocationTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTablCellToLocationTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTablCellQtyToLocationTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTablCellMoveQtyTitle;
    }
}
