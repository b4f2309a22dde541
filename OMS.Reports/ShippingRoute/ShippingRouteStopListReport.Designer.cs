namespace OMS.Reports.ShippingRoute
{
    using DevExpress.DataAccess.ObjectBinding;
    using DevExpress.XtraReports;
    using DevExpress.XtraReports.UI;
    using OMS.Reports.DataSources.ShippingRoute;

    public class ShippingRouteStopListReport : XtraReport
    {
        private TopMarginBand TopMargin = null;
        private BottomMarginBand BottomMargin = null;
        private DetailBand Detail = null;
        private DetailReportBand drItems = null;
        private XRPageInfo lblPageInfo = null;
        private XRLabel lblReportTitle = null;
        private DetailBand dItems = null;
        private GroupHeaderBand ghItems = null;
        private XRTable tItems = null;
        private XRTableRow trItemValues = null;
        private XRTableCell tcCustomerNameValue = null;
        private XRTableCell tcShippingNumberValue = null;
        private XRTableCell tcZoneValue = null;
        private XRTableCell tcShipToValue = null;
        private XRTableCell tcStopValue = null;
        private XRTableCell tcFixStopValue = null;
        private XRTable tItemsTitle = null;
        private XRTableRow trItemsHeader = null;
        private XRTableCell tcCustomerNameTitle = null;
        private XRTableCell tcShippingNumberTitle = null;
        private XRTableCell tcZoneTitle = null;
        private XRTableCell tcShipToTitle = null;
        private XRTableCell tcStopTitle = null;
        private XRTableCell tcFixStopTitle = null;
        private ObjectDataSource objectDataSource1 = null;
        
        public ShippingRouteStopListReport()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent() 
        {
            ReportInitializer reportInitializer = new ReportInitializer(this, "OMS.Reports.ShippingRoute.ShippingRouteStopListReport.vsrepx");
            this.TopMargin = reportInitializer.GetControl<TopMarginBand>("TopMargin");
            this.BottomMargin = reportInitializer.GetControl<BottomMarginBand>("BottomMargin");
            this.Detail = reportInitializer.GetControl<DetailBand>("Detail");
            this.drItems = reportInitializer.GetControl<DetailReportBand>("drItems");
            this.lblPageInfo = reportInitializer.GetControl<XRPageInfo>("lblPageInfo");
            this.lblReportTitle = reportInitializer.GetControl<XRLabel>("lblReportTitle");
            this.dItems = reportInitializer.GetControl<DetailBand>("dItems");
            this.ghItems = reportInitializer.GetControl<GroupHeaderBand>("ghItems");
            this.tItems = reportInitializer.GetControl<XRTable>("tItems");
            this.trItemValues = reportInitializer.GetControl<XRTableRow>("trItemValues");
            this.tcCustomerNameValue = reportInitializer.GetControl<XRTableCell>("tcCustomerNameValue");
            this.tcShippingNumberValue = reportInitializer.GetControl<XRTableCell>("tcShippingNumberValue");
            this.tcZoneValue = reportInitializer.GetControl<XRTableCell>("tcZoneValue");
            this.tcShipToValue = reportInitializer.GetControl<XRTableCell>("tcShipToValue");
            this.tcStopValue = reportInitializer.GetControl<XRTableCell>("tcStopValue");
            this.tcFixStopValue = reportInitializer.GetControl<XRTableCell>("tcFixStopValue");
            this.tItemsTitle = reportInitializer.GetControl<XRTable>("tItemsTitle");
            this.trItemsHeader = reportInitializer.GetControl<XRTableRow>("trItemsHeader");
            this.tcCustomerNameTitle = reportInitializer.GetControl<XRTableCell>("tcCustomerNameTitle");
            this.tcShippingNumberTitle = reportInitializer.GetControl<XRTableCell>("tcShippingNumberTitle");
            this.tcZoneTitle = reportInitializer.GetControl<XRTableCell>("tcZoneTitle");
            this.tcShipToTitle = reportInitializer.GetControl<XRTableCell>("tcShipToTitle");
            this.tcStopTitle = reportInitializer.GetControl<XRTableCell>("tcStopTitle");
            this.tcFixStopTitle = reportInitializer.GetControl<XRTableCell>("tcFixStopTitle");
            this.objectDataSource1 = reportInitializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            this.objectDataSource1.DataSource = typeof(ShippingRouteStopListDataSourceRow);
        }
    }
}
