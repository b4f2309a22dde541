namespace OMS.Reports.Dashboard {
    partial class SalesDashboardItemsSubReport {
        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Dashboard.SalesDashboardItemsSubReport.vsrepx");
			this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
			this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
			this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
			this.PageHeader = resources.GetControl<DevExpress.XtraReports.UI.PageHeaderBand>("PageHeader");
			this.GroupFooter1 = resources.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>("GroupFooter1");
			this.table1 = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("table1");
			this.trValues = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trValues");
			this.tcValues = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcValues");
			this.tValuesInner = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tValuesInner");
			this.trValuesInner = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trValuesInner");
			this.trTotal = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trTotal");
			this.tcValuesInnerName = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcValuesInnerName");
			this.tcValuesInnerPieces = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcValuesInnerPieces");
			this.tcValuesInnerSales = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcValuesInnerSales");
			this.tcValuesInnerPercent = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcValuesInnerPercent");
			this.tcValuesInnerCost = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcValuesInnerCost");
			this.tcValuesInnerNerPercent = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcValuesInnerNerPercent");
			this.tcValuesInnerTotalName = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcValuesInnerTotalName");
			this.tcValuesInnerTotalPieces = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcValuesInnerTotalPieces");
			this.tcValuesInnerTotalAmount = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcValuesInnerTotalAmount");
			this.tcValuesInnerTotalPercent = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcValuesInnerTotalPercent");
			this.tcValuesInnerTotalCost = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcValuesInnerTotalCost");
			this.tcValuesInnerTotalNerPercent = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcValuesInnerTotalNerPercent");
			this.tHeader = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tHeader");
			this.trGroupTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trGroupTitle");
			this.tHeaderTitles = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tHeaderTitles");
			this.tcHeaderGroupTitle = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcHeaderGroupTitle");
			this.tcHeaderTitles = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcHeaderTitles");
			this.tHeaderInner = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("tHeaderInner");
			this.trHeaderInnerTitles = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trHeaderInnerTitles");
			this.tcHeaderInnerName = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcHeaderInnerName");
			this.tcHeaderInnerPieces = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcHeaderInnerPieces");
			this.tcHeaderInnerTotalSales = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcHeaderInnerTotalSales");
			this.tcHeaderInnerPercent = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcHeaderInnerPercent");
			this.tcHeaderInnerCost = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcHeaderInnerCost");
			this.tcHeaderInnerNetPercent = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcHeaderInnerNetPercent");
			this.table3 = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("table3");
			this.tableRow4 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow4");
			this.tableCell6 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell6");
		}

        #endregion

        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        private DevExpress.XtraReports.UI.XRTable table1;
        private DevExpress.XtraReports.UI.XRTableRow trValues;
        private DevExpress.XtraReports.UI.XRTableCell tcValues;
        private DevExpress.XtraReports.UI.XRTable tValuesInner;
        private DevExpress.XtraReports.UI.XRTableRow trValuesInner;
        private DevExpress.XtraReports.UI.XRTableRow trTotal;
        private DevExpress.XtraReports.UI.XRTableCell tcValuesInnerName;
        private DevExpress.XtraReports.UI.XRTableCell tcValuesInnerPieces;
        private DevExpress.XtraReports.UI.XRTableCell tcValuesInnerSales;
        private DevExpress.XtraReports.UI.XRTableCell tcValuesInnerPercent;
        private DevExpress.XtraReports.UI.XRTableCell tcValuesInnerCost;
        private DevExpress.XtraReports.UI.XRTableCell tcValuesInnerNerPercent;
        private DevExpress.XtraReports.UI.XRTableCell tcValuesInnerTotalName;
        private DevExpress.XtraReports.UI.XRTableCell tcValuesInnerTotalPieces;
        private DevExpress.XtraReports.UI.XRTableCell tcValuesInnerTotalAmount;
        private DevExpress.XtraReports.UI.XRTableCell tcValuesInnerTotalPercent;
        private DevExpress.XtraReports.UI.XRTableCell tcValuesInnerTotalCost;
        private DevExpress.XtraReports.UI.XRTableCell tcValuesInnerTotalNerPercent;
        private DevExpress.XtraReports.UI.XRTable tHeader;
        private DevExpress.XtraReports.UI.XRTableRow trGroupTitle;
        private DevExpress.XtraReports.UI.XRTableRow tHeaderTitles;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderGroupTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderTitles;
        private DevExpress.XtraReports.UI.XRTable tHeaderInner;
        private DevExpress.XtraReports.UI.XRTableRow trHeaderInnerTitles;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderInnerName;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderInnerPieces;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderInnerTotalSales;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderInnerPercent;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderInnerCost;
        private DevExpress.XtraReports.UI.XRTableCell tcHeaderInnerNetPercent;
        private DevExpress.XtraReports.UI.XRTable table3;
        private DevExpress.XtraReports.UI.XRTableRow tableRow4;
        private DevExpress.XtraReports.UI.XRTableCell tableCell6;
    }
}
