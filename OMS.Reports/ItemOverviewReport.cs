/*
 * Prints one section per item from a layout loaded out of the embedded ItemOverviewReport.repx
 * resource. Its Expenses and Invoices subreports get new ItemOverviewExpencesReport and
 * ItemOverviewInvoicesReport instances during initialization. For the current row, the two
 * BeforePrint handlers read the ItemOverviewDataSourceRow and give the child report that row's
 * Expences or Invoices collection as its data source. SetHebrew is applied before printing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraReports.UI;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports.Expressions;
using OMS.Reports.Core.Extensions;


namespace OMS.Reports {
    public class ItemOverviewReport : DevExpress.XtraReports.UI.XtraReport {
        DetailBand detailBand1;
        GroupHeaderBand groupHeaderBand1;
        GroupFooterBand groupFooterBand1;
        ReportHeaderBand reportHeaderBand1;
        PageHeaderBand pageHeaderBand1;
        ReportFooterBand reportFooterBand1;
        PageFooterBand pageFooterBand1;
        TopMarginBand topMarginBand1;
        BottomMarginBand bottomMarginBand1;
        SubBand Section3;
        SubBand DetailSection2;
        SubBand DetailSection1;
        XRLabel QtySold1;
        XRLabel AverageSalePerItem1;
        XRLabel SaleAmountTotal1;
        XRLabel TotalExpesnes1;
        XRLabel Text7;
        XRLabel Text8;
        XRLabel Text9;
        XRLabel Text10;
        XRLabel Text11;
        XRLabel Text2;
        XRLabel AverageCostPerItem1;
        XRLabel ProfitPerItem1;
        XRSubreport Expenses;
        XRSubreport Invoices;
        XRLabel Name1;
        ObjectDataSource ReportDataSource;
        public ItemOverviewReport() {
            InitializeComponent();
        }
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            this.SetHebrew();
        }
        /// <summary>
        /// The current row must be an ItemOverviewDataSourceRow, because the as-cast yields null
        /// for any other type and reading Expences would then throw. A null Expences becomes an
        /// empty list, so the subreport prints no rows instead of getting a null data source.
        /// </summary>
        private void Expences_BeforePrint(object sender, CancelEventArgs e)
        {
            var src = ((XRSubreport)sender).ReportSource;
            var item = this.GetCurrentRow() as OMS.Reports.DataSources.ItemOverviewDataSourceRow;
            // ToList copies the collection into a new list, and the child report binds to that
            // list.
            src.DataSource = item.Expences == null
                ? new List<OMS.Reports.DataSources.ItemOverviewDataSourceExpencesRow>()
                : item.Expences.ToList();
        }
        
        /// <summary>
        /// Works like Expences_BeforePrint but uses the row's Invoices, with an empty list of
        /// ItemOverviewDataSourceInvociesRow when it is null.
        /// </summary>
        private void Invoices_BeforePrint(object sender, CancelEventArgs e)
        {
            var src = ((XRSubreport)sender).ReportSource;
            var item = this.GetCurrentRow() as OMS.Reports.DataSources.ItemOverviewDataSourceRow;
            src.DataSource = item.Invoices == null
                ? new List<OMS.Reports.DataSources.ItemOverviewDataSourceInvociesRow>()
                : item.Invoices.ToList();
        }
        
        /// <summary>
        /// The subreport sources are assigned right after their controls are looked up, so each
        /// ItemOverviewReport instance owns its own pair of child reports.
        /// </summary>
        private void InitializeComponent() {
            // Initialize report
            var resources =
                new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.ItemOverviewReport.repx");
                this.detailBand1 = resources.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
                this.groupHeaderBand1 = resources.GetControl<DevExpress.XtraReports.UI.GroupHeaderBand>("groupHeaderBand1");
                this.groupFooterBand1 = resources.GetControl<DevExpress.XtraReports.UI.GroupFooterBand>("groupFooterBand1");
                this.reportHeaderBand1 = resources.GetControl<DevExpress.XtraReports.UI.ReportHeaderBand>("reportHeaderBand1");
                this.pageHeaderBand1 = resources.GetControl<DevExpress.XtraReports.UI.PageHeaderBand>("pageHeaderBand1");
                this.reportFooterBand1 = resources.GetControl<DevExpress.XtraReports.UI.ReportFooterBand>("reportFooterBand1");
                this.pageFooterBand1 = resources.GetControl<DevExpress.XtraReports.UI.PageFooterBand>("pageFooterBand1");
                this.topMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
                this.bottomMarginBand1 = resources.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
                this.Section3 = resources.GetControl<DevExpress.XtraReports.UI.SubBand>("Section3");
                this.DetailSection2 = resources.GetControl<DevExpress.XtraReports.UI.SubBand>("DetailSection2");
                this.DetailSection1 = resources.GetControl<DevExpress.XtraReports.UI.SubBand>("DetailSection1");
                this.QtySold1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("QtySold1");
                this.AverageSalePerItem1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("AverageSalePerItem1");
                this.SaleAmountTotal1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("SaleAmountTotal1");
                this.TotalExpesnes1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("TotalExpesnes1");
                this.Text7 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text7");
                this.Text8 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text8");
                this.Text9 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text9");
                this.Text10 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text10");
                this.Text11 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text11");
                this.Text2 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Text2");
                this.AverageCostPerItem1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("AverageCostPerItem1");
                this.ProfitPerItem1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("ProfitPerItem1");
                this.Expenses = resources.GetControl<DevExpress.XtraReports.UI.XRSubreport>("Expenses");
                this.Expenses.ReportSource = new ItemOverviewExpencesReport();
                this.Invoices = resources.GetControl<DevExpress.XtraReports.UI.XRSubreport>("Invoices");
                this.Invoices.ReportSource = new ItemOverviewInvoicesReport();
                this.Name1 = resources.GetControl<DevExpress.XtraReports.UI.XRLabel>("Name1");
                this.ReportDataSource = resources.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("ReportDataSource");


        }
    }

}
