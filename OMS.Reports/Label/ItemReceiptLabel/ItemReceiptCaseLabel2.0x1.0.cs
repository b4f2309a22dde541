/*
 * Defines another case-label layout whose bands and four labels are all loaded from an embedded
 * resource by name. It has no event handlers or data logic, so its content and bindings are set
 * entirely by that resource.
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
    public class ItemReceiptCaseLabel2_0x1_0 : XtraReport
    {
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private DetailBand Detail;
        private XRLabel xrLabel2;
        private XRLabel xrLabel1;
        private XRLabel label5;
        private XRLabel label4;
        public ItemReceiptCaseLabel2_0x1_0()
        {
            InitializeComponent();
        }

        #region Designer generated code

        /// <summary>
        /// Each GetControl call must name a control that exists in the layout for its field to be
        /// set.
        /// </summary>
        private void InitializeComponent() {
            DevExpress.XtraReports.ReportInitializer initializer = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Label.ItemReceiptLabel.ItemReceiptCaseLabel2_0x1_0.vsrepx");
            this.TopMargin = initializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            this.BottomMargin = initializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            this.Detail = initializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            this.xrLabel2 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel2");
            this.xrLabel1 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("xrLabel1");
            this.label5 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label5");
            this.label4 = initializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label4");
        }
        #endregion
    }
}
