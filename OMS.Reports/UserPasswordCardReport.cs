/*
 * Loads the margins, detail band and barcode control from its embedded .vsrepx resource, binding
 * each field by name.
 */
using DevExpress.XtraReports.UI;

namespace OMS.Reports {
    public class UserPasswordCardReport : XtraReport {
        TopMarginBand TopMargin;
        BottomMarginBand BottomMargin;
        DetailBand Detail;
        XRBarCode xrBarCode;
        public UserPasswordCardReport() {
            InitializeComponent();
        }
        private void InitializeComponent() {
            // Initialize report
            var resources =
                new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.UserPasswordCardReport.vsrepx");
                this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
                this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
                this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
                this.xrBarCode = resources.GetControl<DevExpress.XtraReports.UI.XRBarCode>("xrBarCode");

        }
    }

}
