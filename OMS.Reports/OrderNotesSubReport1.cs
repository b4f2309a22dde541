/*
 * Loads the layout from the embedded OrderNotesSubReport1.vsrepx resource and binds its margin,
 * detail and group footer bands, a footer label and a rich-text control to fields by name.
 */
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Expressions;
using DevExpress.DataAccess.Sql;
using DevExpress.Data.Filtering;
using OMS.Reports.Core.Extensions;
using OMS.Reports.DataSources;

namespace OMS.Reports {
    public class OrderNotesSubReport1 : XtraReport {
        TopMarginBand TopMargin;
        BottomMarginBand BottomMargin;
        DetailBand Detail;
        GroupFooterBand GroupFooter1;
        XRLabel lblOrderNotesFooterMargin;
        XRRichText xrOrderNoteText;
        public OrderNotesSubReport1() {
            InitializeComponent();
        }
        private void InitializeComponent() {
            // Initialize report
            var resources =
                new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.OrderNotesSubReport1.vsrepx");
                this.TopMargin = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
                this.BottomMargin = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
                this.Detail = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
                this.GroupFooter1 = resources.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>("GroupFooter1");
                this.lblOrderNotesFooterMargin = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblOrderNotesFooterMargin");
                this.xrOrderNoteText = resources.GetControl<DevExpress.XtraReports.UI.XRRichText>("xrOrderNoteText");
        }
    }

}
