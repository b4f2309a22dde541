/*
 * Prints one customer group inside a statement receipt. InitializeComponent loads the bands,
 * labels, aging table and lines from an embedded layout resource and stores each control in a
 * field by name. The parent receipt report's CustomersStatementsGroup_BeforePrint gives this
 * report a list of CustomerStatementItemsGroupDataSourceRow, so GetCurrentRow here yields one
 * group at a time. Just before the nested items subreport prints, ItemsSubreport_BeforePrint
 * passes that group's Items to it as its data source. The chain runs statement, then group, then
 * items.
 */
using System.Linq;
using System.Collections.Generic;
using System.Resources;
using System.ComponentModel;
using System.Drawing.Imaging;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.CustomerStatementsReport;

namespace OMS.Reports.Customer.CustomersStatements
{
    /// <summary>
    /// Middle level of the receipt: one instance per customer group, printing the aging rows and
    /// amount due, then handing that group's open items to the items subreport.
    /// </summary>
    public class CustomersStatementsReceiptGroupSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel lblCustomerName;
        private DevExpress.XtraReports.UI.XRLine line1;
        /// <summary>
        /// Aging table whose six rows, from current through over 90 to amount due, are the row and
        /// cell fields that follow.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable tSums;
        private DevExpress.XtraReports.UI.XRLine line3;
        private DevExpress.XtraReports.UI.XRLine line2;
        /// <summary>
        /// Its ReportSource is created once in InitializeComponent and reused for every group; only
        /// its DataSource is replaced per group.
        /// </summary>
        private DevExpress.XtraReports.UI.XRSubreport ItemsSubreport;
        /// <summary>
        /// Each of these rows holds one title cell and one value cell, paired by name below.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow trCurrent;
        private DevExpress.XtraReports.UI.XRTableRow trBalance30;
        private DevExpress.XtraReports.UI.XRTableRow trBalance60;
        private DevExpress.XtraReports.UI.XRTableRow trBalance90;
        private DevExpress.XtraReports.UI.XRTableRow trBalanceOver90;
        private DevExpress.XtraReports.UI.XRTableRow trAmountDue;
        private DevExpress.XtraReports.UI.XRTableCell tcCurrentTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcCurrentValue;
        private DevExpress.XtraReports.UI.XRTableCell tcBalance30Title;
        private DevExpress.XtraReports.UI.XRTableCell tcBalance30Value;
        private DevExpress.XtraReports.UI.XRTableCell tcBalance60Title;
        private DevExpress.XtraReports.UI.XRTableCell tcBalance60Value;
        private DevExpress.XtraReports.UI.XRTableCell tcBalance90Title;
        private DevExpress.XtraReports.UI.XRTableCell tcBalance90Value;
        private DevExpress.XtraReports.UI.XRTableCell tcBalanceOver90Title;
        private DevExpress.XtraReports.UI.XRTableCell tcBalanceOver90Value;
        private DevExpress.XtraReports.UI.XRTableCell tcAmountDueTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcAmountDueValue;
        private DevExpress.XtraReports.UI.XRLine line4;

        public CustomersStatementsReceiptGroupSubReport()
        {
            // Every control field stays null until this call fills it, so nothing may read them
            // before it.
            InitializeComponent();
        }

        /// <summary>
        /// The row is read from this group report, not from the items subreport, because the items
        /// list belongs to the group being printed.
        /// </summary>
        private void ItemsSubreport_BeforePrint(object sender, CancelEventArgs e)
        {
            // The cast assumes ReportSource is still the CustomersStatementsReceiptItemsSubReport
            // assigned in InitializeComponent; swapping the source type throws here.
            var subReport = ((CustomersStatementsReceiptItemsSubReport)((XRSubreport)sender).ReportSource);
            // GetCurrentRow is null or another type when this report has no current group row; the
            // null-conditional chain below covers both.
            var row = (GetCurrentRow() as CustomerStatementItemsGroupDataSourceRow);
            // Always assigns a list, even an empty one, so a group without items never shows rows
            // left over from the previous group.
            subReport.DataSource = row?.Items?.ToList() ?? new List<CustomerStatementItemDataSourceRow>();
        }

        /// <summary>
        /// Controls are looked up by name in the embedded layout resource; renaming a control in
        /// the layout without changing the string here breaks the lookup.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer components = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Customer.CustomersStatements.CustomersStatementsReceiptGroupSubReport.repx");
            TopMargin = components.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = components.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = components.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            lblCustomerName = components.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCustomerName");
            line1 = components.GetControl<DevExpress.XtraReports.UI.XRLine>("line1");
            tSums = components.GetControl<DevExpress.XtraReports.UI.XRTable>("tSums");
            line3 = components.GetControl<DevExpress.XtraReports.UI.XRLine>("line3");
            line2 = components.GetControl<DevExpress.XtraReports.UI.XRLine>("line2");
            ItemsSubreport = components.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ItemsSubreport");
            ItemsSubreport.ReportSource = new CustomersStatementsReceiptItemsSubReport();
            trCurrent = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trCurrent");
            trBalance30 = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trBalance30");
            trBalance60 = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trBalance60");
            trBalance90 = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trBalance90");
            trBalanceOver90 = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trBalanceOver90");
            trAmountDue = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trAmountDue");
            tcCurrentTitle = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCurrentTitle");
            tcCurrentValue = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcCurrentValue");
            tcBalance30Title = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBalance30Title");
            tcBalance30Value = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBalance30Value");
            tcBalance60Title = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBalance60Title");
            tcBalance60Value = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBalance60Value");
            tcBalance90Title = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBalance90Title");
            tcBalance90Value = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBalance90Value");
            tcBalanceOver90Title = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBalanceOver90Title");
            tcBalanceOver90Value = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBalanceOver90Value");
            tcAmountDueTitle = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcAmountDueTitle");
            tcAmountDueValue = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcAmountDueValue");
            line4 = components.GetControl<DevExpress.XtraReports.UI.XRLine>("line4");
        }
    }
}
