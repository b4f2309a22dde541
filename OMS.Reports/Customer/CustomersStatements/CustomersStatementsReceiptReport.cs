/*
 * Prints customer statement receipts, one per CustomerStatementsDataSourceRow. InitializeComponent
 * loads the layout from the embedded .vsrepx resource and stores each control in a field by name.
 * It also attaches a CustomersStatementsReceiptGroupSubReport as the group subreport's source and
 * binds the design-time object source to the CustomersStatementsReport type. For each statement
 * row, pbLogo_BeforePrint draws the company logo from the row's stream.
 * CustomersStatementsGroup_BeforePrint gives the row's GroupedItems to the group subreport, which
 * then gives each group's Items to the items subreport. Both handlers depend on GetCurrentRow
 * pointing at the statement being printed when they run.
 */
using System.Linq;
using System.Collections.Generic;
using System.Resources;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using OMS.Reports;
using OMS.Reports.DataSources;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources.CustomerStatementsReport;

namespace OMS.Reports.Customer.CustomersStatements
{
    /// <summary>
    /// Top level of the receipt: one statement per CustomerStatementsDataSourceRow, with logo,
    /// company contact, period, summary totals and the nested group subreport.
    /// </summary>
    public class CustomersStatementsReceiptReport : DevExpress.XtraReports.UI.XtraReport
    {
        private DevExpress.XtraReports.UI.TopMarginBand topMarginBand1;
        private DevExpress.XtraReports.UI.DetailBand detailBand1;
        private DevExpress.XtraReports.UI.BottomMarginBand bottomMarginBand1;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRLabel lblStatementDateValue;
        private DevExpress.XtraReports.UI.XRLabel lblStatementDayFromToValue;
        private DevExpress.XtraReports.UI.XRLabel lblStatementDayFromToTitle;
        private DevExpress.XtraReports.UI.XRLabel lblStatementDateTitle;
        /// <summary>
        /// Sub bands that split the detail area into the logo, the info block and the nested group
        /// subreport.
        /// </summary>
        private DevExpress.XtraReports.UI.SubBand sbCompanyLogo;
        private DevExpress.XtraReports.UI.SubBand sbInfo;
        private DevExpress.XtraReports.UI.SubBand sbSubReport;
        private DevExpress.XtraReports.UI.XRPictureBox pbLogo;
        /// <summary>
        /// Contact and bill-to table; its rows and cells are the phone, email and bill-to fields
        /// below.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable tInfo;
        private DevExpress.XtraReports.UI.XRLabel lblSummary;
        /// <summary>
        /// Statement summary table with balance forward, open invoices, payments not applied and
        /// amount due, each as a title and value cell pair.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable tSums;
        private DevExpress.XtraReports.UI.XRLabel lblCompanyAddress;
        private DevExpress.XtraReports.UI.XRLabel lblCompanyName;
        private DevExpress.XtraReports.UI.XRTableRow trPhone;
        private DevExpress.XtraReports.UI.XRTableRow trEmail;
        private DevExpress.XtraReports.UI.XRTableRow trBillTo;
        private DevExpress.XtraReports.UI.XRTableCell tcPhone;
        private DevExpress.XtraReports.UI.XRTableCell tcEmail;
        private DevExpress.XtraReports.UI.XRTableCell tcBillToTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcBillToValue;
        private DevExpress.XtraReports.UI.XRTableRow trBalanceForward;
        private DevExpress.XtraReports.UI.XRTableRow trOpenInvoices;
        private DevExpress.XtraReports.UI.XRTableRow trPaymentsNotApplied;
        private DevExpress.XtraReports.UI.XRTableRow trAmountDue;
        private DevExpress.XtraReports.UI.XRTableCell tcBalanceForwardTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcBalanceForwardValue;
        private DevExpress.XtraReports.UI.XRTableCell tcOpenInvoicesTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcOpenInvoicesValue;
        private DevExpress.XtraReports.UI.XRTableCell tcPaymentsNotAppliedTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcPaymentsNotAppliedValue;
        private DevExpress.XtraReports.UI.XRTableCell tcAmountDueTitle;
        private DevExpress.XtraReports.UI.XRTableCell tcAmountDueValue;
        /// <summary>
        /// Created once in InitializeComponent and reused for every statement;
        /// CustomersStatementsGroup_BeforePrint swaps only its DataSource.
        /// </summary>
        private DevExpress.XtraReports.UI.XRSubreport CustomersStatementsGroup;
        private XRLabel lblEmpty;
        /// <summary>
        /// Holds the CustomersStatementsReport type rather than an instance, as set at the end of
        /// InitializeComponent.
        /// </summary>
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;

        public CustomersStatementsReceiptReport()
        {
            // The control fields and the group subreport source exist only after this call, and
            // both handlers below rely on them.
            InitializeComponent();
        }

        private void pbLogo_BeforePrint(object sender, CancelEventArgs e)
        {
            // Without a current statement row the picture box keeps whatever image it already has,
            // because the method returns before touching it.
            if (GetCurrentRow() is not CustomerStatementsDataSourceRow row) { return; }

            // The handler is meant for pbLogo; the as cast yields null for any sender that is not
            // an XRPictureBox.
            var pictureBox = sender as XRPictureBox;
            // A null or zero-length stream leaves the logo empty instead of attempting to decode
            // it.
            if (row.CompanyLogoStream is { Length: > 0 })
            {
                // The stream is rewound first because an earlier read, such as a previous print
                // pass, may have left its position at the end, which would give no image data.
                row.CompanyLogoStream.Seek(0, SeekOrigin.Begin);
                // Decodes from the rewound stream, and the logo image is rebuilt for every
                // statement row that has a non-empty stream.
                var logoImage = OMS.Reports.Core.Helpers.ReportImageHelper.FromStreamSafe(row.CompanyLogoStream);
                // FromStreamSafe can return null, and in that case the logo is cleared instead of
                // being wrapped in an ImageSource.
                pictureBox.ImageSource = logoImage is null ? null : new DevExpress.XtraPrinting.Drawing.ImageSource(logoImage);
            }
            else
            {
                // Cleared explicitly so that a statement with no logo does not reuse the previous
                // statement's image.
                pictureBox.ImageSource = null;
            }
        }

        /// <summary>
        /// Runs as the group subreport is about to print for the current statement, so each
        /// statement receives only its own groups.
        /// </summary>
        private void CustomersStatementsGroup_BeforePrint(object sender, CancelEventArgs e)
        {
            // The cast assumes the ReportSource set in InitializeComponent; any other source type
            // makes this throw.
            var subReport = ((CustomersStatementsReceiptGroupSubReport)((XRSubreport)sender).ReportSource);
            // ToList builds a new list on each pass, so the subreport binds to a List of groups
            // and not to the GroupedItems object itself.
            var row = (GetCurrentRow() as CustomerStatementsDataSourceRow);
            // An empty list is assigned when there is no row or no GroupedItems, so groups from
            // the previous statement are not printed again.
            subReport.DataSource = row?.GroupedItems?.ToList() ?? new List<CustomerStatementItemsGroupDataSourceRow>();
        }

        /// <summary>
        /// The controls and objectDataSource1 are looked up by name in the .vsrepx resource; the
        /// design-time source is only bound to the CustomersStatementsReport type here.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer components = new DevExpress.XtraReports.ReportInitializer(this, "OMS.Reports.Customer.CustomersStatements.CustomersStatementsReceiptReport.vsrepx");
            topMarginBand1 = components.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("topMarginBand1");
            detailBand1 = components.GetControl<DevExpress.XtraReports.UI.DetailBand>("detailBand1");
            bottomMarginBand1 = components.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("bottomMarginBand1");
            ReportFooter = components.GetControl<DevExpress.XtraReports.UI.ReportFooterBand>("ReportFooter");
            lblStatementDateValue = components.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblStatementDateValue");
            lblStatementDayFromToValue = components.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblStatementDayFromToValue");
            lblStatementDayFromToTitle = components.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblStatementDayFromToTitle");
            lblStatementDateTitle = components.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblStatementDateTitle");
            sbCompanyLogo = components.GetControl<DevExpress.XtraReports.UI.SubBand>("sbCompanyLogo");
            sbInfo = components.GetControl<DevExpress.XtraReports.UI.SubBand>("sbInfo");
            sbSubReport = components.GetControl<DevExpress.XtraReports.UI.SubBand>("sbSubReport");
            pbLogo = components.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbLogo");
            tInfo = components.GetControl<DevExpress.XtraReports.UI.XRTable>("tInfo");
            lblSummary = components.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblSummary");
            tSums = components.GetControl<DevExpress.XtraReports.UI.XRTable>("tSums");
            lblCompanyAddress = components.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCompanyAddress");
            lblCompanyName = components.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblCompanyName");
            trPhone = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trPhone");
            trEmail = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trEmail");
            trBillTo = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trBillTo");
            tcPhone = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPhone");
            tcEmail = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcEmail");
            tcBillToTitle = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBillToTitle");
            tcBillToValue = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBillToValue");
            trBalanceForward = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trBalanceForward");
            trOpenInvoices = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trOpenInvoices");
            trPaymentsNotApplied = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trPaymentsNotApplied");
            trAmountDue = components.GetControl<DevExpress.XtraReports.UI.XRTableRow>("trAmountDue");
            tcBalanceForwardTitle = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBalanceForwardTitle");
            tcBalanceForwardValue = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcBalanceForwardValue");
            tcOpenInvoicesTitle = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcOpenInvoicesTitle");
            tcOpenInvoicesValue = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcOpenInvoicesValue");
            tcPaymentsNotAppliedTitle = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPaymentsNotAppliedTitle");
            tcPaymentsNotAppliedValue = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcPaymentsNotAppliedValue");
            tcAmountDueTitle = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcAmountDueTitle");
            tcAmountDueValue = components.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcAmountDueValue");
            CustomersStatementsGroup = components.GetControl<DevExpress.XtraReports.UI.XRSubreport>("CustomersStatementsGroup");
            CustomersStatementsGroup.ReportSource = new CustomersStatementsReceiptGroupSubReport();
            lblEmpty = components.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblEmpty");
            objectDataSource1 = components.GetDataSource<DevExpress.DataAccess.ObjectBinding.ObjectDataSource>("objectDataSource1");
            objectDataSource1.DataSource = typeof(CustomersStatementsReport);
        }
    }
}
