/*
 * Prints a customer statement. The report's own BeforePrint either hides the payment label or
 * links it to the current row's URL. Two subreport handlers pass the current row to the header
 * subreport and pass the row's grouped items and display flags to the group subreport. Both
 * handlers cast ReportSource to the subreport types that InitializeComponent assigns, so that
 * assignment must happen before printing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using OMS.Reports.DataSources;
using CustomerStatementsReport = OMS.Reports.DataSources.CustomerStatementsReport;
using OMS.Shared.Common.Enums.Settings;

namespace OMS.Reports.Customer.CustomersStatements
{
    public class CustomersStatementsReport : DevExpress.XtraReports.UI.XtraReport
    {
        private TopMarginBand topMarginBand1;
        private DetailBand detailBand1;
        private BottomMarginBand bottomMarginBand1;
        private PageFooterBand PageFooter;
        private SubBand SubBand1;
        private SubBand SubBand2;
        private XRSubreport srHeader;
        private XRLine xrLine4;
        private XRSubreport CustomersStatementsGroup;
        private XRTable tDate;
        private XRTable tSum;
        private XRLabel lblReportName;
        private XRTableRow trDateTitles;
        private XRTableRow trDateValues;
        private XRTableCell tcStatementDateTitle;
        private XRTableCell tcStatementPeriodFromTitle;
        private XRTableCell tcStatementPeriodToTitle;
        private XRTableCell tcStatementDateValue;
        private XRTableCell tcStatementPeriodFromValue;
        private XRTableCell tcStatementPeriodToValue;
        private XRTableRow trSumTitles;
        private XRTableRow trSumValues;
        private XRTableCell tcBillToTitle;
        private XRTableCell tcEpty1;
        private XRTableCell tcSummaryTitle;
        private XRTableCell tcBillToValue;
        private XRTableCell tcEmpty2;
        private XRTableCell tcSummaryValue;
        private XRTable tSumInner;
        private XRTableRow trOpeningBalance;
        private XRTableRow trTransactionAmount;
        private XRTableRow trAmountPaid;
        private XRTableRow trAmountDue;
        private XRTableCell tcOpeningBalanceTitle;
        private XRTableCell tcOpeningBalanceValue;
        private XRTableCell tcTransactionAmountTitle;
        private XRTableCell tcTransactionAmountValue;
        private XRTableCell tcAmountPaidTitle;
        private XRTableCell tcAmountPaidValue;
        private XRTableCell tcSumAmountDueTitle;
        private XRTableCell tcSumAmountDueValue;
        private XRLabel label4;
        private XRPageInfo xrPageInfo1;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

        public CustomersStatementsReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base call runs first, then the current data row decides the footer layout.
        /// </summary>
        protected override void OnBeforePrint(CancelEventArgs e)
        {
            base.OnBeforePrint(e);

            if (GetCurrentRow() is CustomerStatementsReport.CustomerStatementsDataSourceRow customerStatementsDataSourceRow)
            {
                // The link shows only when the flag is true and the URL is non-empty. For example,
                // a true flag with an empty URL still takes this branch.
                if (!customerStatementsDataSourceRow.ShowPaymentLink || string.IsNullOrEmpty(customerStatementsDataSourceRow.PaymentLinkUrl))
                {
                    // With the label hidden, the page info moves to (640, 5) and the footer height
                    // drops to 25.
                    xrPageInfo1.Location = new Point(640, 5);
                    PageFooter.Height = 25;
                    label4.Visible = false;
                }
                else
                {
                    label4.NavigateUrl = customerStatementsDataSourceRow.PaymentLinkUrl;
                }
            }
        }

        /// <summary>
        /// Gives the header subreport a one-element array holding the current row as its data
        /// source.
        /// </summary>
        private void DefaultHeaderSubReport_BeforePrint(object sender, CancelEventArgs e)
        {
            var headerSubReport = (DefaultHeaderSubReport)((XRSubreport)sender).ReportSource;
            // The as cast gives null when the current row is not a BaseReportRow.
            var row = GetCurrentRow() as BaseReportRow;

            headerSubReport.DataSource = new[] { row };
        }

        private void CustomersStatementsGroup_BeforePrint(object sender, CancelEventArgs e)
        {
            var subReport = (CustomersStatementsGroupSubReport)((XRSubreport)sender).ReportSource;
            var csDS = GetCurrentRow() as CustomerStatementsReport.CustomerStatementsDataSourceRow;

            // A row of another type gets an empty item list with the due date hidden.
            if (csDS == null)
            {
                subReport.ShowDueDate = false;
                subReport.DataSource = new List<CustomerStatementsReport.CustomerStatementItemsGroupDataSourceRow>();
                return;
            }

            // The aging setting picks the flags. CalculateBySpecifiedDate shows the due date and
            // Hybrid shows the summary warning. Any other value turns both off.
            subReport.ShowDueDate = csDS.ShowAgingBasedOnThe == CompanySettingCustomerStatementAgingType.CalculateBySpecifiedDate;
            subReport.ShowSummaryWarning = csDS.ShowAgingBasedOnThe == CompanySettingCustomerStatementAgingType.Hybrid;
            subReport.ShowShipDate = csDS.ShowShipDate;
            // A null GroupedItems becomes an empty list, so the subreport always gets a non-null
            // source.
            subReport.DataSource = csDS.GroupedItems?.ToList() ?? new List<CustomerStatementsReport.CustomerStatementItemsGroupDataSourceRow>();
        }

        /// <summary>
        /// Assigns each field the control of the same name from the initializer and attaches new
        /// header and group subreport instances. It also sets the object data source to the
        /// statement row type.
        /// </summary>
        private void InitializeComponent()
        {
            var initializer = new ReportInitializer(this, "JALNOTIA.Reports.Customer.CustomersStatements.CustomersStatementsReport.vsrepx");

            topMarginBand1 = initializer.GetControl<TopMarginBand>("topMarginBand1");
            detailBand1 = initializer.GetControl<DetailBand>("detailBand1");
            bottomMarginBand1 = initializer.GetControl<BottomMarginBand>("bottomMarginBand1");
            PageFooter = initializer.GetControl<PageFooterBand>("PageFooter");
            SubBand1 = initializer.GetControl<SubBand>("SubBand1");
            SubBand2 = initializer.GetControl<SubBand>("SubBand2");
            srHeader = initializer.GetControl<XRSubreport>("srHeader");
            srHeader.ReportSource = new DefaultHeaderSubReport();
            xrLine4 = initializer.GetControl<XRLine>("xrLine4");
            CustomersStatementsGroup = initializer.GetControl<XRSubreport>("CustomersStatementsGroup");
            CustomersStatementsGroup.ReportSource = new CustomersStatementsGroupSubReport();
            tDate = initializer.GetControl<XRTable>("tDate");
            tSum = initializer.GetControl<XRTable>("tSum");
            lblReportName = initializer.GetControl<XRLabel>("lblReportName");
            trDateTitles = initializer.GetControl<XRTableRow>("trDateTitles");
            trDateValues = initializer.GetControl<XRTableRow>("trDateValues");
            tcStatementDateTitle = initializer.GetControl<XRTableCell>("tcStatementDateTitle");
            tcStatementPeriodFromTitle = initializer.GetControl<XRTableCell>("tcStatementPeriodFromTitle");
            tcStatementPeriodToTitle = initializer.GetControl<XRTableCell>("tcStatementPeriodToTitle");
            tcStatementDateValue = initializer.GetControl<XRTableCell>("tcStatementDateValue");
            tcStatementPeriodFromValue = initializer.GetControl<XRTableCell>("tcStatementPeriodFromValue");
            tcStatementPeriodToValue = initializer.GetControl<XRTableCell>("tcStatementPeriodToValue");
            trSumTitles = initializer.GetControl<XRTableRow>("trSumTitles");
            trSumValues = initializer.GetControl<XRTableRow>("trSumValues");
            tcBillToTitle = initializer.GetControl<XRTableCell>("tcBillToTitle");
            tcEpty1 = initializer.GetControl<XRTableCell>("tcEpty1");
            tcSummaryTitle = initializer.GetControl<XRTableCell>("tcSummaryTitle");
            tcBillToValue = initializer.GetControl<XRTableCell>("tcBillToValue");
            tcEmpty2 = initializer.GetControl<XRTableCell>("tcEmpty2");
            tcSummaryValue = initializer.GetControl<XRTableCell>("tcSummaryValue");
            tSumInner = initializer.GetControl<XRTable>("tSumInner");
            trOpeningBalance = initializer.GetControl<XRTableRow>("trOpeningBalance");
            trTransactionAmount = initializer.GetControl<XRTableRow>("trTransactionAmount");
            trAmountPaid = initializer.GetControl<XRTableRow>("trAmountPaid");
            trAmountDue = initializer.GetControl<XRTableRow>("trAmountDue");
            tcOpeningBalanceTitle = initializer.GetControl<XRTableCell>("tcOpeningBalanceTitle");
            tcOpeningBalanceValue = initializer.GetControl<XRTableCell>("tcOpeningBalanceValue");
            tcTransactionAmountTitle = initializer.GetControl<XRTableCell>("tcTransactionAmountTitle");
            tcTransactionAmountValue = initializer.GetControl<XRTableCell>("tcTransactionAmountValue");
            tcAmountPaidTitle = initializer.GetControl<XRTableCell>("tcAmountPaidTitle");
            tcAmountPaidValue = initializer.GetControl<XRTableCell>("tcAmountPaidValue");
            tcSumAmountDueTitle = initializer.GetControl<XRTableCell>("tcSumAmountDueTitle");
            tcSumAmountDueValue = initializer.GetControl<XRTableCell>("tcSumAmountDueValue");
            label4 = initializer.GetControl<XRLabel>("label4");
            xrPageInfo1 = initializer.GetControl<XRPageInfo>("xrPageInfo1");
            objectDataSource1 = initializer.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(CustomerStatementsReport.CustomerStatementsDataSourceRow);
        }
    }
}
