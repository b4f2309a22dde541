/*
 * Defines a case label made only of bands and labels. Its layout comes entirely from an embedded
 * resource. No print-time logic or data handling runs here, so any change to what the label shows
 * is made in that resource.
 */
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.Label.ItemReceipt;
using OMS.Reports.Core.Helpers;
using OMS.Reports.Core.Extensions;
using System.ComponentModel;

namespace OMS.Reports.Label.ItemReceiptLabel
{
    public class ItemReceiptCaseLabel : XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private XRLabel xrLabel1;
        private XRLabel xrLabel3;
        private XRLabel xrLabel4;
        private XRLabel xrLabel5;
        private XRLabel xrLabel6;
        private XRLabel xrLabel8;
        private XRLabel xrLabel10;
        private XRLabel xrLabel2;
        public ItemReceiptCaseLabel()
        {
            InitializeComponent();
        }

        #region Designer generated code

        /// <summary>
        /// Unlike the sibling labels, this one loads a resource ending in .repx. The name must
        /// match the embedded file exactly.
        /// </summary>
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemReceiptLabel.ItemReceiptCaseLabel.repx");
            this.TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.xrLabel1 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel1");
            this.xrLabel3 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel3");
            this.xrLabel4 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel4");
            this.xrLabel5 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel5");
            this.xrLabel6 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel6");
            this.xrLabel8 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel8");
            this.xrLabel10 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel10");
            this.xrLabel2 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel2");
        }
        #endregion
    }
}
