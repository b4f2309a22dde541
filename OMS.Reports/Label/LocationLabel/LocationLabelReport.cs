/*
 * Location label report whose bands, barcode and labels are loaded from an embedded layout
 * resource, with fields bound through the LocationLabelDataSource type.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;

namespace OMS.Reports.Label.LocationLabel
{
    public class LocationLabelReport : XtraReport
    {
        private TopMarginBand topMarginBand1;
        private DetailBand detailBand1;
        private BottomMarginBand bottomMarginBand1;
        private XRLabel lblLocationName;
        private XRBarCode xrBarCode;
        private XRLabel lblBarcodeNumber;
        private ObjectDataSource objectDataSource1;

        public LocationLabelReport()
        {
            InitializeComponent();
        }

        #region Designer generated code

        /// <summary>
        /// The string names passed to GetControl must match the control names inside that layout
        /// resource.
        /// </summary>
        private void InitializeComponent()
        {
            ReportInitializer reportInitializer = new(this, "OMS.Reports.Label.LocationLabel.LocationLabelReport.vsrepx");
            topMarginBand1 = reportInitializer.GetControl<TopMarginBand>("topMarginBand1");
            detailBand1 = reportInitializer.GetControl<DetailBand>("detailBand1");
            bottomMarginBand1 = reportInitializer.GetControl<BottomMarginBand>("bottomMarginBand1");
            lblLocationName = reportInitializer.GetControl<XRLabel>("lblLocationName");
            xrBarCode = reportInitializer.GetControl<XRBarCode>("xrBarCode");
            lblBarcodeNumber = reportInitializer.GetControl<XRLabel>("lblBarcodeNumber");
            objectDataSource1 = reportInitializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataSource = typeof(OMS.Reports.DataSources.Label.LocationLabel.LocationLabelDataSource);
        }
        #endregion
    }
}
