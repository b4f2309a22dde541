namespace OMS.Reports.VendorItems
{
    using System.ComponentModel;
    using DevExpress.XtraReports.UI;
    using DataSources.Item;

    public partial class VendorItemsReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand topMarginBand1;

        private DetailBand detailBand1;

        private BottomMarginBand bottomMarginBand1;

        private ReportHeaderBand ReportHeader;

        private XRSubreport VendorItemsSubReport;

        private XRLabel xrLabelItem;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource2;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        public VendorItemsReport()
        {
            InitializeComponent();
            VendorItemsSubReport.BeforePrint += VendorItemsSubReportOnBeforePrint;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.VendorItems.VendorItemsReport.repx");
            this.topMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            this.detailBand1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
            this.bottomMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            this.ReportHeader = resources.GetControl<DevExpress.XtraReports.UI.ReportHeaderBand>("ReportHeader");
            this.VendorItemsSubReport = resources.GetControl<DevExpress.XtraReports.UI.XRSubreport>("VendorItemsSubReport");
            ((DevExpress.XtraReports.UI.SubreportBase)this.VendorItemsSubReport).ReportSource = new VendorItemsSubReport();
            this.xrLabelItem = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabelItem");
            this.objectDataSource2 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource2");
            this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");

            this.objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.Item.ItemListDataSourceRow);
            this.objectDataSource2.DataSource = typeof(OMS.Reports.DataSources.Item.ItemDataSourceRow);
        }
    }
}
