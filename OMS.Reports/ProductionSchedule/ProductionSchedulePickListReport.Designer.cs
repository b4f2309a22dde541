namespace OMS.Reports.ProductionSchedule
{
    using System.ComponentModel;
    using DevExpress.XtraReports.UI;
    using OMS.Reports.DataSources;

    public class ProductionSchedulePickListReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DetailBand detailBand1;
        private TopMarginBand topMarginBand1;
        private BottomMarginBand bottomMarginBand1;
        private PageFooterBand PageFooter;
        private SubBand SubBand2;
        private SubBand SubBand1;
        private XRLabel xrLabel1;
        private XRLine xrLine1;
        private XRSubreport ProductionScheduleItemsSubReport;
        private XRPageInfo lblPageInfo;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource2;
        private XRControlStyle headerBoldStyle;
        private XRControlStyle childPaddingStyle;
        private CalculatedField ItemDescriptionNotNull;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        private XRSubreport srHeader;

        public ProductionSchedulePickListReport()
        {
            InitializeComponent();
        }

        public bool HideItemName { get; set; }

        private void DefaultHeaderLandscapeSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var subReport = (DefaultHeaderLandscapeSubReport)((XRSubreport)sender).ReportSource;
            var row = GetCurrentRow() as BaseReportRow;
            subReport.DataSource = new[] { row };
        }

        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this,
                "OMS.Reports.ProductionSchedule.ProductionSchedulePickListReport.repx");
            this.detailBand1 = resources.GetControl<DetailBand>("detailBand1");
            this.topMarginBand1 = resources.GetControl<TopMarginBand>("topMarginBand1");
            this.bottomMarginBand1 = resources.GetControl<BottomMarginBand>("bottomMarginBand1");
            this.PageFooter = resources.GetControl<PageFooterBand>("PageFooter");
            this.SubBand2 = resources.GetControl<SubBand>("SubBand2");
            this.SubBand1 = resources.GetControl<SubBand>("SubBand1");
            this.xrLabel1 = resources.GetControl<XRLabel>("xrLabel1");
            this.xrLine1 = resources.GetControl<XRLine>("xrLine1");
            this.ProductionScheduleItemsSubReport = resources.GetControl<XRSubreport>("ProductionScheduleItemsSubReport");
            this.ProductionScheduleItemsSubReport.ReportSource = new ProductionSchedulePickListItemsSubReport();
            this.lblPageInfo = resources.GetControl<XRPageInfo>("lblPageInfo");
            this.srHeader = resources.GetControl<XRSubreport>("srHeader");
            this.srHeader.ReportSource = new DefaultHeaderLandscapeSubReport();
            this.objectDataSource2 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource2");
            this.objectDataSource2.DataSource = typeof(DataSources.ShipOrderReport.PickList.ShipOrderPickListDataSourceRow);
            this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            this.objectDataSource1.DataSource = typeof(DataSources.ShipOrderDataSourceRow);
            this.ItemDescriptionNotNull = resources.GetCalculatedField("ItemDescriptionNotNull");
            this.headerBoldStyle = resources.GetStyle("headerBoldStyle");
            this.childPaddingStyle = resources.GetStyle("childPaddingStyle");
        }
    }
}
