/*
 * Location label report for one fixed label variant whose code is the same as its sibling variants
 * except for the layout resource it loads. The constructor fetches the margin and detail bands,
 * both labels, the barcode and the object data source by name.
 */
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources.Label.PelvevexLabel;

namespace OMS.Reports.Label.LocationLabel
{
    public class LocationLabelReport_1_5x1_0 : XtraReport
    {
        /// <summary>
        /// These fields are assigned only in InitializeComponent, so they are null until the
        /// constructor has run it.
        /// </summary>
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private XRLabel lblBarcodeNumber;
        private XRLabel lblLocationName;
        private XRBarCode xrBarCode;
        private ObjectDataSource objectDataSource1;

        public LocationLabelReport_1_5x1_0()
        {
            InitializeComponent();
        }

        #region Designer generated code

        /// <summary>
        /// This layout is loaded by resource name. Its bindings are resolved against
        /// PelvevexLabelDataSourceRow, so the bound field names must exist on that type.
        /// </summary>
        private void InitializeComponent()
        {
            ReportInitializer reportInitializer = new(this, "OMS.Reports.Label.LocationLabel.LocationLabelReport_1_5x1_0.vsrepx");
            TopMargin = reportInitializer.GetControl<TopMarginBand>("TopMargin");
            BottomMargin = reportInitializer.GetControl<BottomMarginBand>("BottomMargin");
            Detail = reportInitializer.GetControl<DetailBand>("Detail");
            lblBarcodeNumber = reportInitializer.GetControl<XRLabel>("lblBarcodeNumber");
            lblLocationName = reportInitializer.GetControl<XRLabel>("lblLocationName");
            xrBarCode = reportInitializer.GetControl<XRBarCode>("xrBarCode");
            objectDataSource1 = reportInitializer.GetDataSource<ObjectDataSource>("objectDataSource1");
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataSource = typeof(PelvevexLabelDataSourceRow);
        }
        #endregion
    }
}
