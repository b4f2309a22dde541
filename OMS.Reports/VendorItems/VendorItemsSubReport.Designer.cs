namespace OMS.Reports.VendorItems
{
    using System.ComponentModel;
    using DevExpress.XtraReports.UI;
    using DataSources.Item;

    public class VendorItemsSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand topMarginBand1;

        private DetailBand Detail;

        private BottomMarginBand bottomMarginBand1;

        private GroupHeaderBand GroupHeader1;

        private XRTable xrMainTable;

        private XRTableRow xrTableRow1;

        private XRTableCell xrTableItemNameValue;

        private XRTableCell xrTableItemDescriptionValue;

        private XRTableCell xrTableLastCostValue;

        private XRTableCell xrTableListCostValue;

        private XRTableCell xrTableAvailabletValue;

        private XRTableCell xrTableIncomingPOValue;

        private XRTableCell xrTableSoldLast30Value;

        private XRTableCell xrTablesoldLast3160StockValue;

        private XRTableCell xrTableSoldLast6190Value;

        private XRTableCell xrTableSoldOver90Value;

        private XRTableCell xrTableLastCountedValue;

        private XRTable xrHeaderTable;

        private XRTableRow xrTableRow2;

        private XRTableCell xrTableItemNameHeader;

        private XRTableCell xrTableItemDescriptionHeader;

        private XRTableCell xrTableLastCostHeader;

        private XRTableCell xrTableListCostHeader;

        private XRTableCell xrTableAvailableHeader;

        private XRTableCell xrTableIncomingPOHeader;

        private XRTableCell xrTableLast30Header;

        private XRTableCell xrTableLast3160StockHeader;

        private XRTableCell xrTableLast6190Header;

        private XRTableCell xrTableOver90Header;

        private XRTableCell xrTableLastCountedHeader;

        private XRControlStyle boldRowStyle;

        public VendorItemsSubReport()
        {
            InitializeComponent();
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            xrMainTable.BeginInit();
            foreach(object row in xrMainTable.Rows)
            {
                var Row = row as XRTableRow;
            }
            xrMainTable.EndInit();

            xrHeaderTable.BeginInit();
            foreach(object row in xrHeaderTable.Rows)
            {
                var Row = row as XRTableRow;
            }
            xrHeaderTable.EndInit();
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.VendorItems.VendorItemsSubReport.vsrepx");
            this.topMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.bottomMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            this.GroupHeader1 = resources.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("GroupHeader1");
            this.xrMainTable = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrMainTable");
            this.xrTableRow1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow1");
            this.xrTableItemNameValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableItemNameValue");
            this.xrTableItemDescriptionValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableItemDescriptionValue");
            this.xrTableLastCostValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableLastCostValue");
            this.xrTableListCostValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableListCostValue");
            this.xrTableAvailabletValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableAvailabletValue");
            this.xrTableIncomingPOValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableIncomingPOValue");
            this.xrTableSoldLast30Value = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableSoldLast30Value");
            this.xrTablesoldLast3160StockValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTablesoldLast3160StockValue");
            this.xrTableSoldLast6190Value = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableSoldLast6190Value");
            this.xrTableSoldOver90Value = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableSoldOver90Value");
            this.xrTableLastCountedValue = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableLastCountedValue");
            this.xrHeaderTable = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrHeaderTable");
            this.xrTableRow2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow2");
            this.xrTableItemNameHeader = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableItemNameHeader");
            this.xrTableItemDescriptionHeader = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableItemDescriptionHeader");
            this.xrTableLastCostHeader = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableLastCostHeader");
            this.xrTableListCostHeader = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableListCostHeader");
            this.xrTableAvailableHeader = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableAvailableHeader");
            this.xrTableIncomingPOHeader = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableIncomingPOHeader");
            this.xrTableLast30Header = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableLast30Header");
            this.xrTableLast3160StockHeader = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableLast3160StockHeader");
            this.xrTableLast6190Header = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableLast6190Header");
            this.xrTableOver90Header = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableOver90Header");
            this.xrTableLastCountedHeader = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableLastCountedHeader");
            this.boldRowStyle = resources.GetStyle("boldRowStyle");
        }
    }
}
