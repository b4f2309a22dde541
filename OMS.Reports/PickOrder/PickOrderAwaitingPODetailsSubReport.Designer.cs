namespace OMS.Reports.PickOrder
{
    using DevExpress.XtraReports.UI;

    public class PickOrderAwaitingPODetailsSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private ReportHeaderBand ReportHeader;
        private DetailBand Detail;
        private ReportFooterBand ReportFooter;
        private XRLabel lblAwaitingPOTitle;
        private XRTable tAwaitingPOGrid;
        private XRTableRow trAwaitingPORow;
        private XRTableCell tcCol1;
        private XRTableCell tcCol2;
        private XRTableCell tcCol3;
        private XRTableCell tcCol4;
        private XRTableCell tcCol5;
        private XRLabel lblAwaitingPOBottom;

        public PickOrderAwaitingPODetailsSubReport()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer resources = new DevExpress.XtraReports.ReportInitializer(this,
                "OMS.Reports.PickOrder.PickOrderAwaitingPODetailsSubReport.vsrepx");
            this.TopMargin = resources.GetControl<TopMarginBand>("TopMargin");
            this.BottomMargin = resources.GetControl<BottomMarginBand>("BottomMargin");
            this.ReportHeader = resources.GetControl<ReportHeaderBand>("ReportHeader");
            this.Detail = resources.GetControl<DetailBand>("Detail");
            this.ReportFooter = resources.GetControl<ReportFooterBand>("ReportFooter");
            this.lblAwaitingPOTitle = resources.GetControl<XRLabel>("lblAwaitingPOTitle");
            this.tAwaitingPOGrid = resources.GetControl<XRTable>("tAwaitingPOGrid");
            this.trAwaitingPORow = resources.GetControl<XRTableRow>("trAwaitingPORow");
            this.tcCol1 = resources.GetControl<XRTableCell>("tcCol1");
            this.tcCol2 = resources.GetControl<XRTableCell>("tcCol2");
            this.tcCol3 = resources.GetControl<XRTableCell>("tcCol3");
            this.tcCol4 = resources.GetControl<XRTableCell>("tcCol4");
            this.tcCol5 = resources.GetControl<XRTableCell>("tcCol5");
            this.lblAwaitingPOBottom = resources.GetControl<XRLabel>("lblAwaitingPOBottom");
        }
    }
}
