/*
 * Prints an item-allocation report in which each row of the bound data carries an order's logo,
 * barcode, number and a list of items. Before printing, the report reads the first row of its
 * OrderAllocationInfoItemGroupDataSourceRow array to fill the order barcode and to choose between
 * the title sub-bands. While rows print, BeforePrint handlers pass the current row to the header
 * subreport and the row's Items to ItemAllocationItemSubReport, which in turn nests
 * ItemAllocationItemItemSubReport. InitializeComponent builds all controls and the object data
 * source from a .vsrepx layout resource.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.UI;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace OMS.Reports.ItemAllocationDetails
{
    public class ItemAllocationItemGroupReport : XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private ReportHeaderBand ReportHeader;
        private XRSubreport ItemAllocationItemSubReport;
        private XRSubreport srHeader;
        private XRLabel lblNumber;
        private XRLine line1;
        private XRPageInfo lblPageInfo;
        private ObjectDataSource objectDataSource;
        private XRLine line2;
        private XRLabel lblReportTitle;
        private SubBand sbDefaultTitle;
        private SubBand sbBarcodeTitle;
        private SubBand sbItems;
        private XRLabel lblOrderNumber;
        private XRBarCode xrOrderBarCode;

        public ItemAllocationItemGroupReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs before the logo picture box prints. If the current row is not an
        /// OrderAllocationInfoItemGroupDataSourceRow, the picture stays as it was. A null or empty
        /// CompanyLogoStream clears the picture, and any other stream is decoded into the image.
        /// </summary>
        private void pbLogo_BeforePrint(object sender, CancelEventArgs e)
        {
            if (GetCurrentRow() is not DataSources.ItemAllocation.OrderAllocationInfoItemGroupDataSourceRow param) return;

            DevExpress.XtraReports.UI.XRPictureBox picture = sender as DevExpress.XtraReports.UI.XRPictureBox;

            if (param.CompanyLogoStream != null && param.CompanyLogoStream.Length > 0)
            {
                // Rewinds the stream first, because a stream already read by an earlier print pass
                // would otherwise be read from its end.
                param.CompanyLogoStream.Seek(0, SeekOrigin.Begin);

                DXImage dxImage = Core.Helpers.ReportImageHelper.FromStreamSafe(param.CompanyLogoStream);
                // A null result from FromStreamSafe clears the image instead of wrapping null in
                // an ImageSource.
                picture.ImageSource = dxImage != null ? new ImageSource(dxImage) : null;
            }
            else
            {
                picture.ImageSource = null;
            }
        }

        private void ItemAllocationItemSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            // The cast relies on InitializeComponent having set ReportSource to an
            // ItemAllocationItemSubReport, and any other source type throws InvalidCastException.
            ItemAllocationItemSubReport subReport = (ItemAllocationItemSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
            var param = GetCurrentRow() as DataSources.ItemAllocation.OrderAllocationInfoItemGroupDataSourceRow;

            // A row of another type, or a null Items, yields an empty list, so the subreport
            // always receives a non-null data source.
            subReport.DataSource = param?.Items?.ToList() ?? [];
        }

        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            DefaultHeaderSubReport sub = (DefaultHeaderSubReport)((DevExpress.XtraReports.UI.XRSubreport)sender).ReportSource;
            DataSources.BaseReportRow param = GetCurrentRow() as DataSources.BaseReportRow;

            // Wraps the current row in a one-element array for the header subreport. If the row is
            // not a BaseReportRow, the array holds a single null.
            sub.DataSource = new DataSources.BaseReportRow[] { param };
        }

        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // Only a non-empty array of group rows goes on. Any other data source type skips both
            // the barcode text and the title choice, which leaves them as the layout set them.
            if (DataSource is not DataSources.ItemAllocation.OrderAllocationInfoItemGroupDataSourceRow[] source || source.Length == 0) return;

            // The barcode text comes from the first row only, and later rows do not change it
            // here.
            xrOrderBarCode.Text = source[0].OrderBarcode;
            RemoveEmptyLabels(source[0]);
        }
        private void RemoveEmptyLabels(DataSources.ItemAllocation.OrderAllocationInfoItemGroupDataSourceRow source)
        {
            // isBarcode is true only when both OrderBarcode and OrderNumber are non-empty, so a
            // barcode with an empty number gives false. The default title sub-band then gets the
            // opposite flag from the barcode title sub-band and lblReportTitle.
            var isBarcode = !string.IsNullOrEmpty(source.OrderBarcode) && !string.IsNullOrEmpty(source.OrderNumber);
            HideOrderControlsMethods.TryHideControls(isBarcode, sbDefaultTitle);
            HideOrderControlsMethods.TryHideControls(!isBarcode, sbBarcodeTitle);
            HideOrderControlsMethods.TryHideControls(!isBarcode, lblReportTitle);
        }

        private void InitializeComponent()
        {
            var initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ItemAllocationDetails.ItemAllocationItemGroupReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            ReportHeader = initializer.GetControl<ReportHeaderBand>("ReportHeader");
            this.ItemAllocationItemSubReport = initializer.GetControl<XRSubreport>("ItemAllocationItemSubReport");
            this.ItemAllocationItemSubReport.ReportSource = new ItemAllocationItemSubReport();
            srHeader = initializer.GetControl<XRSubreport>("srHeader");
            srHeader.ReportSource = new DefaultHeaderSubReport();
            lblNumber = initializer.GetControl<XRLabel>("lblNumber");
            line1 = initializer.GetControl<XRLine>("line1");
            lblPageInfo = initializer.GetControl<XRPageInfo>("lblPageInfo");
            line2 = initializer.GetControl<XRLine>("line2");
            lblReportTitle = initializer.GetControl<XRLabel>("lblReportTitle");
            sbDefaultTitle = initializer.GetControl<SubBand>("sbDefaultTitle");
            sbBarcodeTitle = initializer.GetControl<SubBand>("sbBarcodeTitle");
            sbItems = initializer.GetControl<SubBand>("sbItems");
            lblOrderNumber = initializer.GetControl<XRLabel>("lblOrderNumber");
            xrOrderBarCode = initializer.GetControl<XRBarCode>("xrOrderBarCode");
            objectDataSource = initializer.GetDataSource<ObjectDataSource>("objectDataSource");
        }
    }
}
