/*
 * Builds a report whose bands, two tables, label, object data source and calculated fields are
 * loaded from the embedded ItemOverviewInvoicesReport.repx resource by the constructor.
 * ItemOverviewReport creates an instance as the source of its Invoices subreport and hands it one
 * item's invoice rows at a time. Just before printing, the amount cell is given its currency
 * formatting and SetHebrew is applied.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraReports.UI;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports.Expressions;
using OMS.Reports.Core.Extensions;
using OMS.Shared.Common;

namespace OMS.Reports {
    public class ItemOverviewInvoicesReport : DevExpress.XtraReports.UI.XtraReport {
        DetailBand detailBand1;
        GroupHeaderBand groupHeaderBand1;
        GroupFooterBand groupFooterBand1;
        ReportHeaderBand reportHeaderBand1;
        PageHeaderBand pageHeaderBand1;
        ReportFooterBand reportFooterBand1;
        PageFooterBand pageFooterBand1;
        TopMarginBand topMarginBand1;
        BottomMarginBand bottomMarginBand1;
        XRTable xrTable1;
        XRTableRow xrTableRow1;
        XRTableCell xrTableCell1;
        XRTableCell xrTableCell2;
        XRTableCell xrTableCell4;
        XRTableCell xrTableCell5;
        XRTable xrTable2;
        XRTableRow xrTableRow2;
        XRTableCell xrTableCell6;
        XRTableCell xrTableCell7;
        XRTableCell xrTableCell9;
        XRTableCell xrTableCell10;
        XRLabel Text5;
        ObjectDataSource objectDataSource1;
        CalculatedField InvoiceNumberNotNull;
        CalculatedField Fake_Group;
        public ItemOverviewInvoicesReport() {
            InitializeComponent();
        }
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // The binding is built at print time from
            // RoundConstants.TotalWithCurrencySymbolStringFormat, so the expression reads
            // FormatString('<that format>', [Amount]) and is evaluated on each BeforePrint of the
            // cell, formatting every row's own Amount.
            xrTableCell5.ExpressionBindings.AddRange(new ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", $"FormatString('{RoundConstants.TotalWithCurrencySymbolStringFormat}', [Amount])")});
            this.SetHebrew();
        }
        /// <summary>
        /// Each GetControl, GetDataSource and GetCalculatedField call finds an element by its name
        /// string, so every string must match the name saved in the .repx layout.
        /// </summary>
        private void InitializeComponent() {
            // Initialize report
            var resources =
                new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ItemOverviewInvoicesReport.repx");
                this.detailBand1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
                this.groupHeaderBand1 = resources.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("groupHeaderBand1");
                this.groupFooterBand1 = resources.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>("groupFooterBand1");
                this.reportHeaderBand1 = resources.GetControl<DevExpress.XtraReports.UI.ReportHeaderBand>("reportHeaderBand1");
                this.pageHeaderBand1 = resources.GetControl<DevExpress.XtraReports.UI.PageHeaderBand>("pageHeaderBand1");
                this.reportFooterBand1 = resources.GetControl<DevExpress.XtraReports.UI.ReportFooterBand>("reportFooterBand1");
                this.pageFooterBand1 = resources.GetControl<DevExpress.XtraReports.UI.PageFooterBand>("pageFooterBand1");
                this.topMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
                this.bottomMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
                this.xrTable1 = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrTable1");
                this.xrTableRow1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow1");
                this.xrTableCell1 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell1");
                this.xrTableCell2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell2");
                this.xrTableCell4 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell4");
                this.xrTableCell5 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell5");
                this.xrTable2 = resources.GetControl<DevExpress.XtraReports.UI.XRTable>("xrTable2");
                this.xrTableRow2 = resources.GetControl<DevExpress.XtraReports.UI.XRTableRow>("xrTableRow2");
                this.xrTableCell6 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell6");
                this.xrTableCell7 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell7");
                this.xrTableCell9 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell9");
                this.xrTableCell10 = resources.GetControl<DevExpress.XtraReports.UI.XRTableCell>("xrTableCell10");
                this.Text5 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text5");
                this.objectDataSource1 = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
                this.InvoiceNumberNotNull = resources.GetCalculatedField("InvoiceNumberNotNull");
                this.Fake_Group = resources.GetCalculatedField("Fake_Group");
        }
    }

}
