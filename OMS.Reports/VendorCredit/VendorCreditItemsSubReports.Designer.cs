namespace OMS.Reports.VendorCredit
{
    partial class VendorCreditItemsSubReports
    {
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.VendorCredit.VendorCreditItemsSubReports.vsrepx");

            this.TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.xrTableCellItemNameTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemNameTitle");
            this.xrTableCellItemName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellItemName");
            this.xrTableCellUom = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUom");
            this.xrTableCellLocation = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLocation");
            this.xrTableCellCost = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCost");
            this.xrTableCellAmount = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellAmount");
            this.xrTableCellCustomer = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCustomer");
            this.xrTableCellImage = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellImage");
            this.tcHeaderImage = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcHeaderImage");
            this.xrTableCellQtyPerCarton = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyPerCarton");
            this.xrTableCellQtyOfCarton = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyOfCarton");
            this.xrTableCasePerPalet = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCasePerPalet");
            this.xrTableNumOfPallets = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableNumOfPallets");
            this.xrMainTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            this.xrHeaderTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            this.xrTableCellQtyPerCartonTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyPerCartonTitle");
            this.xrTableCellQtyOfCartonTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellQtyOfCartonTitle");
            this.xrTableCasePerPaletTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCasePerPaletTitle");
            this.xrTableNumOfPalletsTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableNumOfPalletsTitle");
            this.xrTableCellLocationTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellLocationTitle");
            this.xrTableCellUomTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellUomTitle");
            this.xrTableCellCostTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCostTitle");
            this.xrTableCellAmountTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellAmountTitle");
            this.xrTableCellCustomerTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellCustomerTitle");
            this.xrTableCellImageTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellImageTitle");
            this.xrTableCellRowNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellRowNumber");
            this.xrTableCellRowNumberTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellRowNumberTitle");
            this.tcHeaderNumber = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcHeaderNumber");
            this.pbItemImage = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbItemImage");
            this.xrTableCellDescription = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCellDescription");
            this.rtItemName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtItemName");
            this.trTitles = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTitles");
            this.trHeader = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trHeader");
            this.trValues = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trValues");
            this.rtHeaderName = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtHeaderName");
            this.rtDescription = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtDescription");

            this.xrTableCellDescription.BeforePrint += this.xrTableCellDescription_BeforePrint;
            this.rtItemName.BeforePrint += this.rtItemName_BeforePrint;
            this.trTitles.BeforePrint += this.trTitles_BeforePrint;
            this.xrMainTable.BeforePrint += this.xrMainTable_BeforePrint;
            this.trHeader.BeforePrint += this.trHeader_BeforePrint;
            this.trValues.BeforePrint += this.trValues_BeforePrint;
            this.rtHeaderName.BeforePrint += this.rtHeaderName_BeforePrint;
            this.rtDescription.BeforePrint += this.rtDescription_BeforePrint;
        }

        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemNameTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellItemName;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUom;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellLocation;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCost;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellAmount;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCustomer;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellImage;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderImage;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyPerCarton;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyOfCarton;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCasePerPalet;
        private DevExpress.XtraReports.UI.XRTableCell xrTableNumOfPallets;
        private DevExpress.XtraReports.UI.XRTable xrMainTable;
        private DevExpress.XtraReports.UI.XRTable xrHeaderTable;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyPerCartonTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellQtyOfCartonTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCasePerPaletTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableNumOfPalletsTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellLocationTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellUomTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCostTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellAmountTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellCustomerTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellImageTitle;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellRowNumber;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellRowNumberTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderNumber;
        private DevExpress.XtraReports.UI.XRPictureBox pbItemImage;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCellDescription;
        private DevExpress.XtraReports.UI.XRRichText rtItemName;
        private DevExpress.XtraReports.UI.XRTableRow trTitles;
        private DevExpress.XtraReports.UI.XRTableRow trHeader;
        private DevExpress.XtraReports.UI.XRTableRow trValues;
        private DevExpress.XtraReports.UI.XRRichText rtHeaderName;
        private DevExpress.XtraReports.UI.XRRichText rtDescription;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
    }
}
