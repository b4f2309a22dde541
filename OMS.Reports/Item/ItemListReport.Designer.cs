using DevExpress.XtraReports.UI;

namespace OMS.Reports.Item
{
    public partial class ItemListReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private ReportHeaderBand ReportHeader;
        private XRSubreport ItemsListSubReport;
        private XRLabel xrLabelItem;

        private void InitializeComponent()
        {
            var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Item.ItemListReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            ReportHeader = initializer.GetControl<ReportHeaderBand>("ReportHeader");
            ItemsListSubReport = initializer.GetControl<XRSubreport>("ItemsListSubReport");
            ItemsListSubReport.ReportSource = new ItemListItemsSubReport();
            xrLabelItem = initializer.GetControl<XRLabel>("xrLabelItem");
        }
    }
}
