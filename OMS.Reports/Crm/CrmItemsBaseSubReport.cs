/*
 * Base for the per-page item layouts: it loads its own layout resource and provides
 * UpdateItemImage, which the derived subreports call to show the current item row's image in their
 * own picture box.
 */
using DevExpress.Drawing;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting.Drawing;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources.CrmItems;

namespace OMS.Reports.Crm
{
    public class CrmItemsBaseSubReport : XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private XRPictureBox pbItemImage;

        public CrmItemsBaseSubReport()
        {
            InitializeComponent();
        }
        public void UpdateItemImage(XRPictureBox pictureBox)
        {
            var data = GetCurrentRow() as CrmItemsDataSourceItemRow;
            if (data is null) { return; }

            if (data.ImageStream is not null)
            {
                // Rewinding first means each call decodes the whole image, even when an earlier
                // pass left the stream at its end. A null result from the helper clears the box.
                data.ImageStream.Seek(0, System.IO.SeekOrigin.Begin);
                var dxImage = ReportImageHelper.FromStreamSafe(data.ImageStream);
                pictureBox.ImageSource = dxImage is not null ? new ImageSource(dxImage) : null;
            }
            else { pictureBox.ImageSource = null; }
        }

        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "OMS.Reports.Crm.CrmItemsBaseSubReport.vsrepx");
            TopMargin = initializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = initializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = initializer.GetControl<DetailBand>("Detail");
            pbItemImage = initializer.GetControl<XRPictureBox>("pbItemImage");
        }
    }
}
