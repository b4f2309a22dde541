/*
 * Builds a packing-slip report from its named .vsrepx layout resource through ReportInitializer,
 * which binds each designed control to the field of the same name. InitializeComponent also gives
 * the ItemsTable subreport a single PelvevexPackingSlipSubReport4_x6 instance as its report
 * source. ItemsTable_BeforePrint receives that XRSubreport as sender and passes the current order
 * row's Items to the subreport as its DataSource. Each order row therefore prints only its own
 * items. The constructor must run InitializeComponent before any handler runs, or the fields and
 * the report source are still null.
 */
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.UI;


namespace OMS.Reports.ShipOrder.PelvevexPackingSlip
{
    public class PelvevexPackingSlip4_x6 : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Each control field stays null until InitializeComponent fetches the control with the
        /// matching name from the layout.
        /// </summary>
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRSubreport ItemsTable;
        private DevExpress.XtraReports.UI.XRTable table3;
        private DevExpress.XtraReports.UI.XRTable table2;
        private DevExpress.XtraReports.UI.XRTableRow tableRow1;
        private DevExpress.XtraReports.UI.XRTableRow tableRow2;
        private DevExpress.XtraReports.UI.XRTableCell tableCell1;
        private DevExpress.XtraReports.UI.XRTableCell tableCell7;
        private DevExpress.XtraReports.UI.XRLabel label7;
        private DevExpress.XtraReports.UI.XRLabel label13;
        private DevExpress.XtraReports.UI.XRLabel label8;
        private DevExpress.XtraReports.UI.XRLabel label14;
        private DevExpress.XtraReports.UI.XRLabel label9;
        private DevExpress.XtraReports.UI.XRLabel label15;
        private DevExpress.XtraReports.UI.XRLabel label10;
        private DevExpress.XtraReports.UI.XRLabel label16;
        private DevExpress.XtraReports.UI.XRLabel label11;
        private DevExpress.XtraReports.UI.XRLabel label17;
        private DevExpress.XtraReports.UI.XRLabel label12;
        private DevExpress.XtraReports.UI.XRLabel label18;
        private DevExpress.XtraReports.UI.XRTableRow tableRow6;
        private DevExpress.XtraReports.UI.XRTableRow tableRow7;
        private DevExpress.XtraReports.UI.XRTableRow tableRow9;
        private DevExpress.XtraReports.UI.XRTableRow tableRow10;
        private DevExpress.XtraReports.UI.XRTableCell tableCell4;
        private DevExpress.XtraReports.UI.XRTableCell tableCell5;
        private DevExpress.XtraReports.UI.XRTableCell tableCell6;
        private DevExpress.XtraReports.UI.XRTableCell tableCell14;
        private DevExpress.XtraReports.UI.XRTable table1;
        private DevExpress.XtraReports.UI.XRTableRow tableRow4;
        private DevExpress.XtraReports.UI.XRTableCell tableCell2;
        private DevExpress.XtraReports.UI.XRLabel label1;
        private DevExpress.XtraReports.UI.XRLabel lblShipToPostTitle;
        private DevExpress.XtraReports.UI.XRPictureBox pbLogo;
        private DevExpress.XtraReports.UI.XRLabel label3;
        private DevExpress.XtraReports.UI.XRLabel label2;
        private DevExpress.XtraReports.UI.XRLabel label6;
        private DevExpress.XtraReports.UI.XRPageInfo lblPageInfo;
        private DevExpress.XtraReports.UI.XRTable tData;
        private DevExpress.XtraReports.UI.XRTableRow tableRow3;
        private DevExpress.XtraReports.UI.XRTableRow tableRow5;
        private DevExpress.XtraReports.UI.XRTableRow tableRow8;
        private DevExpress.XtraReports.UI.XRTableCell tcTo;
        private DevExpress.XtraReports.UI.XRRichText rtPrivacyAndPolicy1;
        private DevExpress.XtraReports.UI.XRTableCell tcShipToPost;
        private DevExpress.XtraReports.UI.XRTableCell tableCell3;
        private DevExpress.XtraReports.UI.XRRichText rtPrivacyAndPolicy2;


        public PelvevexPackingSlip4_x6()
        {
            // Loads the layout and fills every field, so the report can be used once the
            // constructor returns.
            InitializeComponent();
        }

        /// <summary>
        /// Rebinds the shared subreport to the order row that is printing, so its item list follows
        /// the main report row by row.
        /// </summary>
        private void ItemsTable_BeforePrint(object sender, CancelEventArgs e)
        {
            // This hard cast holds only while InitializeComponent sets an
            // PelvevexPackingSlipSubReport4_x6 as ReportSource. Change one without the other and
            // this line throws InvalidCastException.
            var subreport = (PelvevexPackingSlipSubReport4_x6)((XRSubreport)sender).ReportSource;
            // GetCurrentRow gives the main report's current data row, and "as" turns a row of any
            // other type into null.
            var row = GetCurrentRow() as OMS.Reports.DataSources.ShipOrderDataSourceRow;
            // A null row or null Items gives an empty list, so the subreport prints no item rows.
            // ToList copies the items into a List before binding.
            var items = (row?.Items)?.ToList() ?? new List<OMS.Reports.DataSources.ShipOrderDataSourceItemRow>();
            // Assigned on every call, so one order's list never carries over to the next order.
            subreport.DataSource = items;
        }


        /// <summary>
        /// The resource name string must match the embedded layout's name, and each GetControl name
        /// must match a control name in that layout.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraReports.ReportInitializer reportInitializer = new DevExpress.XtraReports.ReportInitializer((DevExpress.XtraReports.UI.XtraReport)this, "OMS.Reports.ShipOrder.PelvevexPackingSlip.PelvevexPackingSlip4_x6.vsrepx");
            TopMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.TopMarginBand>("TopMargin");
            BottomMargin = reportInitializer.GetControl<DevExpress.XtraReports.UI.BottomMarginBand>("BottomMargin");
            Detail = reportInitializer.GetControl<DevExpress.XtraReports.UI.DetailBand>("Detail");
            ReportHeader = reportInitializer.GetControl<DevExpress.XtraReports.UI.ReportHeaderBand>("ReportHeader");
            PageHeader = reportInitializer.GetControl<DevExpress.XtraReports.UI.PageHeaderBand>("PageHeader");
            ReportFooter = reportInitializer.GetControl<DevExpress.XtraReports.UI.ReportFooterBand>("ReportFooter");
            ItemsTable = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRSubreport>("ItemsTable");
            ItemsTable.ReportSource = new OMS.Reports.ShipOrder.PelvevexPackingSlip.PelvevexPackingSlipSubReport4_x6();
            table3 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table3");
            table2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table2");
            tableRow1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow1");
            tableRow2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow2");
            tableCell1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell1");
            tableCell7 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell7");
            label7 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label7");
            label13 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label13");
            label8 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label8");
            label14 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label14");
            label9 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label9");
            label15 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label15");
            label10 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label10");
            label16 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label16");
            label11 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label11");
            label17 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label17");
            label12 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label12");
            label18 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label18");
            tableRow6 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow6");
            tableRow7 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow7");
            tableRow9 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow9");
            tableRow10 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow10");
            tableCell4 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell4");
            tableCell5 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell5");
            tableCell6 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell6");
            tableCell14 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell14");
            table1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("table1");
            tableRow4 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow4");
            tableCell2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell2");
            label1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label1");
            lblShipToPostTitle = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("lblShipToPostTitle");
            pbLogo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRPictureBox>("pbLogo");
            label3 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label3");
            label2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label2");
            label6 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRLabel>("label6");
            lblPageInfo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRPageInfo>("lblPageInfo");
            tData = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTable>("tData");
            tableRow3 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow3");
            tableRow5 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow5");
            tableRow8 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableRow>("tableRow8");
            tcTo = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcTo");
            rtPrivacyAndPolicy1 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtPrivacyAndPolicy1");
            tcShipToPost = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tcShipToPost");
            tableCell3 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRTableCell>("tableCell3");
            rtPrivacyAndPolicy2 = reportInitializer.GetControl<DevExpress.XtraReports.UI.XRRichText>("rtPrivacyAndPolicy2");
        }
    }
}
