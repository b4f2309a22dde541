namespace OMS.Reports
{
    public partial class DefaultHeaderLandscapeSubReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRPictureBox pbLogo;
        private DevExpress.XtraReports.UI.XRLabel lblCompanyName;
        private DevExpress.XtraReports.UI.XRLabel lblCompanyAddress;
        private DevExpress.XtraReports.UI.XRTable tCompanyInfo;
        private DevExpress.XtraReports.UI.XRTableRow trPhone;
        private DevExpress.XtraReports.UI.XRTableCell tcPhoneTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcPhoneValue;
        private DevExpress.XtraReports.UI.XRTableRow trEmail;
        private DevExpress.XtraReports.UI.XRTableCell tcEmailTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcEmailValue;
        private DevExpress.XtraReports.UI.XRTableRow trFax;
        private DevExpress.XtraReports.UI.XRTableCell tcFaxTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcFaxValue;
        private DevExpress.XtraReports.UI.XRTableRow trWebsite;
        private DevExpress.XtraReports.UI.XRTableCell tcWebsiteTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcWebsiteValue;
        private DevExpress.XtraReports.UI.XRTableRow trSlogan;
        private DevExpress.XtraReports.UI.XRTableCell tcSloganTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcSloganValue;
        private DevExpress.XtraReports.UI.XRTableRow trEmpty;
        private DevExpress.XtraReports.UI.XRTableCell tcEmpty1;
        private DevExpress.XtraReports.UI.XRTableCell tcEmpty2;

        public DefaultHeaderLandscapeSubReport()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.DefaultHeaderLandscapeSubReport.vsrepx");

            this.TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.pbLogo = initializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbLogo");
            this.lblCompanyName = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCompanyName");
            this.lblCompanyAddress = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCompanyAddress");
            this.tCompanyInfo = initializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tCompanyInfo");
            this.trPhone = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trPhone");
            this.tcPhoneTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPhoneTitle");
            this.tcPhoneValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPhoneValue");
            this.trEmail = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trEmail");
            this.tcEmailTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEmailTitle");
            this.tcEmailValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEmailValue");
            this.trFax = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trFax");
            this.tcFaxTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcFaxTitle");
            this.tcFaxValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcFaxValue");
            this.trWebsite = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trWebsite");
            this.tcWebsiteTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcWebsiteTitle");
            this.tcWebsiteValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcWebsiteValue");
            this.trSlogan = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trSlogan");
            this.tcSloganTitle = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcSloganTitle");
            this.tcSloganValue = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcSloganValue");
            this.trEmpty = initializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trEmpty");
            this.tcEmpty1 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEmpty1");
            this.tcEmpty2 = initializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEmpty2");
        }
    }
}
