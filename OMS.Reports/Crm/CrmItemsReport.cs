/*
 * Prints rows of type CrmItemsDataSourceRow. Five sub bands each carry a subreport that lays out
 * the row's items at one, two, three, four or six per page. OnBeforePrint gives each sub band a
 * hide condition based on ItemsPerPage, and the subreport handlers feed the current row's Items to
 * the chosen layout.
 */
using System.Linq;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using DevExpress.Drawing;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraPrinting.Drawing;
using OMS.Reports.Core.Extensions;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.CrmItems;

namespace OMS.Reports.Crm
{
    public class CrmItemsReport : XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private PageHeaderBand PageHeader;
        private PageFooterBand PageFooter;
        private SubBand sbOnePerPage;
        private SubBand sbTwoPerPage;
        private SubBand sbThreePerPage;
        private SubBand sbFourPerPage;
        private SubBand sbSixPerPage;
        private XRSubreport srOneItemPerPage;
        private XRSubreport srTwoItemsPerPage;
        private XRSubreport srThreeItemsPerPage;
        private XRSubreport srFourItemsPerPage;
        private XRSubreport srSixItemsPerPage;
        private XRPictureBox pbLogo;
        private XRLabel label1;
        private XRLabel lblDate;
        private XRLine line1;
        private XRPageInfo lblPageInfo;
        private ObjectDataSource objectDataSource1;

        /// <summary>
        /// This is set by the caller. Only 1, 2, 3, 4 and 6 match a band. Any other value,
        /// including the default 0, gives every band a true condition.
        /// </summary>
        public int ItemsPerPage { get; set; }
        public CrmItemsReport()
        {
            InitializeComponent();            
        }
        /// <summary>
        /// The base handler runs first. Rows of any other type leave the bands untouched.
        /// </summary>
        protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            var source = GetCurrentRow() as CrmItemsDataSourceRow;
            if (source is null) { return; }
            RemoveEmptyLabels(source);
        }

        private void DefaultHeaderSubReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The header subreport receives a one-element array, which holds null when the current
            // row is not a BaseReportRow.
            var subReport = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
            var source = GetCurrentRow() as BaseReportRow;
            subReport.DataSource = new[] { source };
        }

        private void subReport_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var source = GetCurrentRow() as CrmItemsDataSourceRow;
            var subreport = ((XRSubreport)sender).ReportSource;            
            // A missing row or a null Items collection yields an empty list rather than null.
            subreport.DataSource = source?.Items?.ToList() ?? [];
        }        
        private void RemoveEmptyLabels(CrmItemsDataSourceRow source)
        {
            // Each condition is false only for its own count. For example, ItemsPerPage 3 gives
            // false to sbThreePerPage alone.
            HideOrderControlsMethods.TryHideControls(ItemsPerPage != 1, sbOnePerPage);
            HideOrderControlsMethods.TryHideControls(ItemsPerPage != 2, sbTwoPerPage);
            HideOrderControlsMethods.TryHideControls(ItemsPerPage != 3, sbThreePerPage);
            HideOrderControlsMethods.TryHideControls(ItemsPerPage != 4, sbFourPerPage);
            HideOrderControlsMethods.TryHideControls(ItemsPerPage != 6, sbSixPerPage);
        }
        private void pbLogo_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var source = GetCurrentRow() as BaseReportRow;
            if (source is null) { return; }
            var pictureBox = sender as XRPictureBox;

            // An empty logo stream also clears the picture. Rewinding lets the stream decode again
            // on later rows.
            if (source.CompanyLogoStream is not null && source.CompanyLogoStream.Length > 0)
            {
                source.CompanyLogoStream.Seek(0, System.IO.SeekOrigin.Begin);
                var dxImage = ReportImageHelper.FromStreamSafe(source.CompanyLogoStream);
                pictureBox.ImageSource = dxImage is not null ? new ImageSource(dxImage) : null;
            }
            else { pictureBox.ImageSource = null; }
        }

        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.Crm.CrmItemsReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            PageHeader = initializer.GetControl<PageHeaderBand>("PageHeader");
            PageFooter = initializer.GetControl<PageFooterBand>("PageFooter");
            sbOnePerPage = initializer.GetControl<SubBand>("sbOnePerPage");
            sbTwoPerPage = initializer.GetControl<SubBand>("sbTwoPerPage");
            sbThreePerPage = initializer.GetControl<SubBand>("sbThreePerPage");
            sbFourPerPage = initializer.GetControl<SubBand>("sbFourPerPage");
            sbSixPerPage = initializer.GetControl<SubBand>("sbSixPerPage");
            srOneItemPerPage = initializer.GetControl<XRSubreport>("srOneItemPerPage");
            srOneItemPerPage.ReportSource = new CrmItemsOneItemPerPageSubReport();
            srTwoItemsPerPage = initializer.GetControl<XRSubreport>("srTwoItemsPerPage");
            srTwoItemsPerPage.ReportSource = new CrmItemsTwoItemsPerPageSubReport();
            srThreeItemsPerPage = initializer.GetControl<XRSubreport>("srThreeItemsPerPage");
            srThreeItemsPerPage.ReportSource = new CrmItemsThreeItemsPerPageSubReport();
            srFourItemsPerPage = initializer.GetControl<XRSubreport>("srFourItemsPerPage");
            srFourItemsPerPage.ReportSource = new CrmItemsFourItemsPerPageSubReport();
            srSixItemsPerPage = initializer.GetControl<XRSubreport>("srSixItemsPerPage");
            srSixItemsPerPage.ReportSource = new CrmItemsSixItemsPerPageSubReport();
            pbLogo = initializer.GetControl<XRPictureBox>("pbLogo");
            label1 = initializer.GetControl<XRLabel>("label1");
            lblDate = initializer.GetControl<XRLabel>("lblDate");
            line1 = initializer.GetControl<XRLine>("line1");
            lblPageInfo = initializer.GetControl<XRPageInfo>("lblPageInfo");
            objectDataSource1 = initializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(CrmItemsDataSourceRow);
        }
    }
}
